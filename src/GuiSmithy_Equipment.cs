/*
 * Draws one owned item in the smithy's item list and lets the player pick it as a material. The
 * selection is held in GuiSmithy's shared source list, not here. Refresh sets m_select from
 * whether the item is in that list, and a click adds the item to it or removes it. After a click,
 * GuiSmithy is asked to redraw the target frame and the item list. Reset caches the child widgets
 * and must run before SetItemInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithy_Equipment : MonoBehaviour
{
    UITexture                   m_icon;
    UILabel                     m_name;
	UILabel                     m_level;
    UILabel                     m_enchant;
    GameObject                  m_equip;
    GameObject                  m_selectObj;
    List<GameObject>            m_starList  = new List<GameObject>();

    ItemInfo                    m_itemInfo;
	/// <summary>
	/// Mirrors whether m_itemInfo is in the shared source list, and Refresh overwrites it from that
	/// list.
	/// </summary>
	bool				        m_select;

    void SetIcon(string path)
    {
        Texture pic = AssetBundleManager.Instance().Load(path, typeof(Texture)) as Texture;
        m_icon.mainTexture = pic;
    }

    /// <summary>
    /// Uses the same star rule as the other item cards: only index unitGrade - 1 is lit, so grade 6
    /// shows Star6 alone.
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

        if (m_selectObj == null)
        {
            m_selectObj = transform.Find("Select").gameObject;
        }

        // Reset blanks the visuals but keeps m_itemInfo. The Refresh at its end can therefore
        // still show the select marker for the item held before.
        m_icon.mainTexture = null;
        SetStar(0);
        m_name.text = string.Empty;
		m_level.text = string.Empty;
        m_enchant.text = string.Empty;

        m_equip.SetActive(false);
        m_selectObj.SetActive(false);

        Refresh();
	}
	
    /// <summary>
    /// Does nothing until an item has been set. The marker follows List.Contains on the shared
    /// list.
    /// </summary>
    public void Refresh()
    {
        if (m_itemInfo == null)
        {
            return;
        }

        List<ItemInfo> srcInfoList = SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList();

        if (srcInfoList.Contains(m_itemInfo))
        {
            m_select = true;
        }
        else
        {
            m_select = false;
        }

        if (m_select)
        {
            m_selectObj.SetActive(true);
        }
        else
        {
            m_selectObj.SetActive(false);
        }
    }

	public void SetItemInfo( ItemInfo itemInfo )
	{
        m_itemInfo = itemInfo;

		// The icon, star, localized name, level and enchant follow the same rules as the material
		// slot. The Refresh at the end syncs the select marker with the shared list again.
		string		path	= itemInfo.m_dbItem.IconPath + itemInfo.m_dbItem.Icon;
		SetIcon(path);	
		
		SetStar( itemInfo.m_dbItem.Grade );
		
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

        // Equip types other than Inven and Unit leave the marker as it was.
        if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
        {
            m_equip.SetActive(false);
        }
        else if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
        {
            m_equip.SetActive(true);
        }

        Refresh();
	}
	
	public void OnClick_Equipment()
	{
        // Clicks are ignored until a target item is chosen in GuiSmithy and this entry holds an
        // item.
        ItemInfo destItemInfo   = SingletonUi<GuiSmithy>.Instance.GetDestItemInfo();
        if (destItemInfo == null)
        {
            return;
        }

        if (m_itemInfo == null)
        {
            return;
        }

        if (SingletonUi<GuiSmithy>.Instance.GetMenu() == eSmithyTabMenu.Enchant ||
            SingletonUi<GuiSmithy>.Instance.GetMenu() == eSmithyTabMenu.LevelUp)
        {   // 강화, 승급
            // A sixth material cannot be added in these menus. An entry that is already selected
            // can still be removed when five are selected.
            if (!m_select && SingletonUi<GuiSmithy>.Instance.GetSrcItemInfoList().Count >= 5)
            {
                return;
            }

            m_select = !m_select;

            if (m_select)
            {
                SingletonUi<GuiSmithy>.Instance.AddSrcItemInfo(m_itemInfo);
            }
            else
            {
                SingletonUi<GuiSmithy>.Instance.DelSrcItemInfo(m_itemInfo);
            }
        }
        else
        {
            // Other menus also toggle the selection, but they pick through SetSrcItemInfo instead
            // of AddSrcItemInfo.
            m_select = !m_select;

            if (m_select)
            {
                SingletonUi<GuiSmithy>.Instance.SetSrcItemInfo(m_itemInfo);
            }
            else
            {
                SingletonUi<GuiSmithy>.Instance.DelSrcItemInfo(m_itemInfo);
            }
        }

        // Order matters here. The local marker is first synced from the updated shared list, and
        // then the target frame for the current menu and the item list are redrawn.
        Refresh();

        SingletonUi<GuiSmithy>.Instance.Refresh_DestFrame(SingletonUi<GuiSmithy>.Instance.GetMenu());
        SingletonUi<GuiSmithy>.Instance.Refresh_ItemOnly();
	}
}
