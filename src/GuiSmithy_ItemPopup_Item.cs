/*
 * Draws the item card used in the smithy popup and as the target slot of the enchant and level-up
 * panels. The card shows an icon, one lit grade star, the localized name, level, enchant value and
 * an equipped marker. Reset finds the child widgets, caches them and blanks them. SetItemInfo
 * writes an item into those cached widgets, so Reset has to run first.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithy_ItemPopup_Item : MonoBehaviour
{
    UITexture                   m_icon;
    UILabel                     m_name;
	UILabel                     m_level;
    UILabel                     m_enchant;
    GameObject                  m_equip;
    List<GameObject>            m_starList  = new List<GameObject>();

    ItemInfo                    m_itemInfo;

    void SetIcon(string path)
    {
        Texture pic = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
        m_icon.mainTexture = pic;
    }

    /// <summary>
    /// Lights only m_starList[unitGrade - 1]. A grade of 0, which Reset passes, turns every star
    /// off.
    /// </summary>
    void SetStar(int unitGrade)
    {
		for (int i = 0; i < m_starList.Count; ++i)
		{
			if (unitGrade - 1 == i)
			{
				m_starList[i].SetActive(true);
			}
			else
			{
				m_starList[i].SetActive(false);
			}
		}
    }

    void SetName(string value)
    {
        m_name.text = value;
    }

    void SetLevel(int value)
    {
        m_level.text = string.Format("Lv{0}", value);
    }

    void SetEnchant(int value)
    {
        m_enchant.text = string.Format("+{0}", value);
    }
	
	public void Reset()
	{
        if ( m_icon == null )
        {
            m_icon = transform.Find("Icon").GetComponent<UITexture>();
        }

        // Filled once from StarGroup/Star1 to Star6, and a non-empty list means the lookups have
        // already run.
        if (m_starList.Count == 0)
		{
			for (int i = 0; i < 6; ++i)
			{
				string		starName		= "StarGroup/Star" + (i + 1).ToString();
				GameObject	srcStarGameObj	= transform.Find(starName).gameObject;
                m_starList.Add(srcStarGameObj);
			}
		}

        if ( m_name == null )
        {
            m_name = transform.Find("Name").GetComponent<UILabel>();
        }

        if ( m_level == null )
        {
			m_level = transform.Find("Level").GetComponent<UILabel>();
        }

        if ( m_enchant == null )
        {
            m_enchant = transform.Find("Enchant").GetComponent<UILabel>();
        }

        if (m_equip == null)
        {
            m_equip = transform.Find("Equip").gameObject;
        }

        m_icon.mainTexture = null;
        SetStar(0);
        m_name.text = string.Empty;
		m_level.text = string.Empty;
        m_enchant.text = string.Empty;
		m_equip.SetActive(false);
	}
	
	public void SetItemInfo( ItemInfo itemInfo )
	{
        m_itemInfo = itemInfo;

		// The texture is loaded through AssetBundleManager from IconPath and Icon joined as they
		// are.
		string		path	= itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon;
		SetIcon(path);	
		
		SetStar( itemInfo.m_dbItem.Grade );
		
		// Only the Korean language setting uses Name, and all others use NameEng.
		if ( UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN )
		{
			SetName( itemInfo.m_dbItem.Name );
		}
		else
		{
			SetName( itemInfo.m_dbItem.NameEng );
		}
		
		SetLevel( itemInfo.m_level );
        SetEnchant(itemInfo.m_enchant);

        // Unlike GuiSmithy_Equipment, this card hides the marker for every equip type other than
        // Unit.
        if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
        {
            m_equip.SetActive(true);
        }
        else
        {
            m_equip.SetActive(false);
        }
	}
}
