/*
 * One item cell on the result screen: it shows the icon, a name chosen by language, and a single
 * star for the grade. Clear must run before SetItemInfo because it finds the icon, name label and
 * star objects. The star list is built only once, with six entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GuiGameResult_GridItem : MonoBehaviour
{
    private UITexture m_icon = null;
    private UILabel m_name = null;
    private List<GameObject> m_starList = new List<GameObject>();


    private ItemInfo m_itemInfo = null;

    #region Clear
    public void Clear()
    {
        m_itemInfo = null;

        if (m_icon == null)
        {
            m_icon = transform.Find("Icon").GetComponent<UITexture>();
        }
        if ( m_starList.Count == 0 )
        {
            // Six stars, StarGroup1/Star1 to Star6, are collected only while the list is empty, so
            // repeated Clear calls add no duplicates.
            for (int i = 0; i < 6; ++i)
            {
                GameObject star = transform.Find("StarGroup1/Star" + (i + 1)).gameObject;
                m_starList.Add(star);
            }
        }

        if (m_name == null)
        {
            m_name = transform.Find("Name").GetComponent<UILabel>();
        }
    }
    #endregion

    public void SetItemInfo(ItemInfo itemInfo)
    {
        m_itemInfo = itemInfo;

        TableMgr.Instance().m_tableItem.FindItem( itemInfo.m_dbItem.Index );

        // The icon path is the item's IconPath and Icon joined directly, with no separator added.
        SetIcon(itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon);

        // Korean picks Name, any other language picks NameEng.
        if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
        {
            SetName(itemInfo.m_dbItem.Name);
        }
        else
        {
            SetName(itemInfo.m_dbItem.NameEng );
        }
        SetStar(itemInfo.m_dbItem.Grade);
    }

    //-- ui function -------------------------------------------------     
    void SetIcon(string path)
    {
        // The as cast yields null when the loaded object is not a Texture, which leaves the icon
        // blank.
        Texture icon = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
        m_icon.mainTexture = icon;
    }

    void SetStar(int grade)
    {
        for (int i = 0; i < m_starList.Count; ++i)
        {
            // Only the star at index grade − 1 is shown. Grade 3 shows Star3 alone; grade 0 or
            // above 6 shows none.
            if (grade - 1 == i)
            {
                m_starList[i].SetActive(true);
            }
            else
            {
                m_starList[i].SetActive(false);
            }
        }
    }

    void SetName(string name)
    {
        m_name.text = name;
    }

}
