/*
 * Runs the smithy screen, where one target item is worked on in one of five frames (level up,
 * upgrade, mix, transcendence, enchant), using source items picked from a scrolling grid. Open
 * resets all state, then records the unit and the tab. SetDestItemInfo passes the target to every
 * frame, shows the frame for the current tab and rebuilds the grid. Refresh_Item filters inventory
 * items by tab-specific rules, sorts them by grade in the chosen direction and clones a hidden
 * template entry for each one. The chosen source items sit in one list that callers edit through
 * the Add, Del and Set methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiSmithy : SingletonUi<GuiSmithy>
{
    /// <summary>
    /// Tab whose frame is shown; Refresh_Item uses it to pick the filter rule. Open and
    /// Refresh_DestFrame set it.
    /// </summary>
    eSmithyTabMenu m_curTabMenu;
    /// <summary>
    /// Group last used to build the grid, reused when the sort order changes.
    /// </summary>
    eItemGroup m_curItemGroup = eItemGroup.ITEMGROUP_WEAPON;
    /// <summary>
    /// Hidden template entry. Refresh_Item clones it for each listed item, and Reset keeps the
    /// template itself inactive.
    /// </summary>
    GuiSmithy_Equipment m_gridItemEquipment;
    UIGrid m_grid;
    UIScrollView m_scrollView;

    UILabel m_upgradeStone;

    UIToggle m_tabTotal;
    UIToggle m_tabWeapon;
    UIToggle m_tabArmor;
    UIToggle m_tabAccessoty;

    GuiSmithy_ItemPopup m_itemPopup;
    GuiSmithy_LevelUp m_frameLevelUp;
    GuiSmithy_Upgrade m_frameUpgrade;
    GuiSmithy_Mix m_frameMix;
    GuiSmithy_Transcendence m_frameTranscendence;
    GuiSmithy_Enchant m_frameEnchant;

    /// <summary>
    /// Unit passed to Open; Reset clears it.
    /// </summary>
    PlayerInfo m_unitInfo = null;
    /// <summary>
    /// Target item being worked on. Refresh_DestFrame does nothing while it is null. Refresh_Item
    /// reads its group, so it must be set before the grid is built for any tab but Upgrade.
    /// </summary>
    ItemInfo m_destItemInfo = null;
    List<ItemInfo> m_srcItemInfoList = new List<ItemInfo>();

    /// <summary>
    /// False by default, so the grid starts with the highest grades first.
    /// </summary>
    bool m_sortAscending = false;

    public eSmithyTabMenu GetMenu()
    {
        return m_curTabMenu;
    }

    public eItemGroup GetItemGroup()
    {
        return m_curItemGroup;
    }

    public PlayerInfo GetUnitInfo()
    {
        return m_unitInfo;
    }

    public ItemInfo GetDestItemInfo()
    {
        return m_destItemInfo;
    }

    /// <summary>
    /// Order matters: every frame gets the new target first, then the frame for the current tab is
    /// shown and refreshed, and last the grid is rebuilt for the target's group.
    /// </summary>
    public void SetDestItemInfo(ItemInfo itemInfo)
    {
        m_destItemInfo = itemInfo;

        m_frameLevelUp.SetDestItemInfo(m_destItemInfo);
        m_frameUpgrade.SetDestItemInfo(m_destItemInfo);
        m_frameMix.SetDestItemInfo(m_destItemInfo);
        m_frameTranscendence.SetDestItemInfo(m_destItemInfo);
        m_frameEnchant.SetDestItemInfo(m_destItemInfo);

        Refresh_DestFrame(m_curTabMenu);

        m_curItemGroup = itemInfo.m_dbItem.Group;
        Refresh_Item(m_curItemGroup);
    }

    /// <summary>
    /// Returns the field itself, so callers read and change the same list this class keeps.
    /// </summary>
    public List<ItemInfo> GetSrcItemInfoList()
    {
        return m_srcItemInfoList;
    }

    /// <summary>
    /// Adding an item that is already listed does nothing, so each item appears at most once.
    /// </summary>
    public void AddSrcItemInfo(ItemInfo itemInfo)
    {
        if (m_srcItemInfoList.Contains(itemInfo) == false)
        {
            m_srcItemInfoList.Add(itemInfo);
        }
    }

    public void DelSrcItemInfo(ItemInfo itemInfo)
    {
        if (m_srcItemInfoList.Contains(itemInfo) == true)
        {
            m_srcItemInfoList.Remove(itemInfo);
        }
    }

    /// <summary>
    /// Replaces the selection with at most one item; null leaves it empty.
    /// </summary>
    public void SetSrcItemInfo(ItemInfo itemInfo)
    {
        m_srcItemInfoList.Clear();
        if (itemInfo != null)
        {
            m_srcItemInfoList.Add(itemInfo);
        }
    }

    private void SetUpgradeStone(int value)
    {
        m_upgradeStone.text = string.Format("{0}", value);
    }

    /// <summary>
    /// Reset clears the unit and the target, so the unit and tab are assigned only after it. Frames
    /// and grid show nothing until SetDestItemInfo supplies a target.
    /// </summary>
    public void Open(eSmithyTabMenu menu, PlayerInfo unitInfo)
    {
        if( gameObject.activeSelf == false )
        {
            gameObject.SetActive(true);
        }

        Reset();

        m_unitInfo = unitInfo;

        m_curTabMenu = menu;

        Close_ItemPopup_Item();
    }

    /// <summary>
    /// Also closes the character and item popups of GuiInventory.
    /// </summary>
    public void Close()
    {
        if( gameObject.activeSelf == true )
        {
            gameObject.SetActive(false);
        }

        SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Character();
        SingletonUi<GuiInventory>.Instance.Close_ItemPopup_Item();
    }

    /// <summary>
    /// Clears the selection state, finds each child widget by path only if not found yet, hides the
    /// grid template and resets every frame. Open calls this before assigning the unit.
    /// </summary>
    public void Reset()
    {
        m_unitInfo = null;
        m_destItemInfo = null;
        m_srcItemInfoList.Clear();

        if (m_gridItemEquipment == null)
        {
            m_gridItemEquipment = transform.Find("Frame/FrameSrcItem/Scroll View/GridItemEquipment").GetComponent<GuiSmithy_Equipment>();
        }
        m_gridItemEquipment.gameObject.SetActive(false);

        if (m_grid == null)
        {
            m_grid = transform.Find("Frame/FrameSrcItem/Scroll View/Grid").GetComponent<UIGrid>();
        }

        if (m_scrollView == null)
        {
            m_scrollView = transform.Find("Frame/FrameSrcItem/Scroll View").GetComponent<UIScrollView>();
        }

        if (m_itemPopup == null)
        {
            m_itemPopup = transform.Find("Frame/FrameSrcItem/ItemPopup").GetComponent<GuiSmithy_ItemPopup>();
        }

        if (m_frameLevelUp == null)
        {
            m_frameLevelUp = transform.Find("Frame/FrameDestItem/FrameLevelUp").GetComponent<GuiSmithy_LevelUp>();
        }

        if (m_frameUpgrade == null)
        {
            m_frameUpgrade = transform.Find("Frame/FrameDestItem/FrameUpgrade").GetComponent<GuiSmithy_Upgrade>();
        }

        if (m_frameMix == null)
        {
            m_frameMix = transform.Find("Frame/FrameDestItem/FrameMix").GetComponent<GuiSmithy_Mix>();
        }

        if (m_frameTranscendence == null)
        {
            m_frameTranscendence = transform.Find("Frame/FrameDestItem/FrameTranscendence").GetComponent<GuiSmithy_Transcendence>();
        }

        if(m_frameEnchant == null)
        {
            m_frameEnchant = transform.Find("Frame/FrameDestItem/FrameEnchant").GetComponent<GuiSmithy_Enchant>();
        }

        if (m_tabTotal == null)
        {
            m_tabTotal = transform.Find("Frame/FrameSrcItem/Type/TabTotal").GetComponent<UIToggle>();
        }
        if (m_tabWeapon == null)
        {
            m_tabWeapon = transform.Find("Frame/FrameSrcItem/Type/TabWeapon").GetComponent<UIToggle>();
        }
        if (m_tabArmor == null)
        {
            m_tabArmor = transform.Find("Frame/FrameSrcItem/Type/TabArmor").GetComponent<UIToggle>();
        }
        if (m_tabAccessoty == null)
        {
            m_tabAccessoty = transform.Find("Frame/FrameSrcItem/Type/TabAccessory").GetComponent<UIToggle>();
        }

        if (m_upgradeStone == null)
        {
            m_upgradeStone = transform.Find("Frame/FrameSrcItem/Frame/UpgradeStone/Value").GetComponent<UILabel>();
        }

        m_frameLevelUp.Reset();
        m_frameUpgrade.Reset();
        m_frameMix.Reset();
        m_frameTranscendence.Reset();
        m_frameEnchant.Reset();
    }

    public void Open_ItemPopup_Item(ItemInfo itemInfo)
    {
        m_itemPopup.Open();
        m_itemPopup.SetItemInfo(itemInfo);
    }

    /// <summary>
    /// Shows only the frame for the given tab and refreshes it. With no target set, it returns
    /// before recording the tab, so m_curTabMenu keeps its old value.
    /// </summary>
    public void Refresh_DestFrame(eSmithyTabMenu menu)
    {
        if (m_destItemInfo == null)
        {
            return;
        }

        m_curTabMenu = menu;
        if (m_curTabMenu == eSmithyTabMenu.LevelUp)
        {
            m_frameLevelUp.gameObject.SetActive(true);
            m_frameUpgrade.gameObject.SetActive(false);
            m_frameMix.gameObject.SetActive(false);
            m_frameTranscendence.gameObject.SetActive(false);
            m_frameEnchant.gameObject.SetActive(false);

            m_frameLevelUp.Refresh();
        }
        else if (m_curTabMenu == eSmithyTabMenu.Upgrade)
        {
            m_frameLevelUp.gameObject.SetActive(false);
            m_frameUpgrade.gameObject.SetActive(true);
            m_frameMix.gameObject.SetActive(false);
            m_frameTranscendence.gameObject.SetActive(false);
            m_frameEnchant.gameObject.SetActive(false);

            m_frameUpgrade.Refresh();
        }
        else if (m_curTabMenu == eSmithyTabMenu.Mix)
        {
            m_frameLevelUp.gameObject.SetActive(false);
            m_frameUpgrade.gameObject.SetActive(false);
            m_frameMix.gameObject.SetActive(true);
            m_frameTranscendence.gameObject.SetActive(false);
            m_frameEnchant.gameObject.SetActive(false);

            m_frameMix.Refresh();
        }
        else if (m_curTabMenu == eSmithyTabMenu.Transcendence)
        {
            m_frameLevelUp.gameObject.SetActive(false);
            m_frameUpgrade.gameObject.SetActive(false);
            m_frameMix.gameObject.SetActive(false);
            m_frameTranscendence.gameObject.SetActive(true);
            m_frameEnchant.gameObject.SetActive(false);

            m_frameTranscendence.Refresh();
        }
        else if(m_curTabMenu == eSmithyTabMenu.Enchant)
        {
            m_frameLevelUp.gameObject.SetActive(false);
            m_frameUpgrade.gameObject.SetActive(false);
            m_frameMix.gameObject.SetActive(false);
            m_frameTranscendence.gameObject.SetActive(false);
            m_frameEnchant.gameObject.SetActive(true);

            m_frameEnchant.Refresh();
        }
    }

    /// <summary>
    /// Refreshes the grid entries already there without rebuilding the list; children without
    /// GuiSmithy_Equipment are skipped.
    /// </summary>
    public void Refresh_ItemOnly()
    {
        if (m_grid == null)
        {
            return;
        }

        int iCount = m_grid.GetChildList().Count;
        for (int i = 0; i < iCount; ++i)
        {
            GuiSmithy_Equipment item = m_grid.GetChild(i).GetComponent<GuiSmithy_Equipment>();
            if( item != null )
            {
                item.Refresh();
            }
        }
    }

    /// <summary>
    /// Rebuilds the source grid. It updates the upgrade stone count, destroys the old entries,
    /// selects the tab for the target's group, filters inventory items by the current tab's rule,
    /// sorts them and clones one template per item.
    /// </summary>
    public void Refresh_Item(eItemGroup group)
    {
        if (m_grid == null)
        {
            return;
        }

        m_curItemGroup = group;

        SetUpgradeStone(UserInfoManager.Instance().m_upgradeStone);

        List<Transform> list = m_grid.GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            // DestroyImmediate is used because Destroy would leave the old children in the grid
            // until the end of the frame, while new ones are being added.
            DestroyImmediate(list[i].gameObject);
        }

        // The Upgrade tab lists no source items, so the grid stays empty after clearing.
        if (m_curTabMenu == eSmithyTabMenu.Upgrade)
        {
            m_scrollView.ResetPosition();
            return;
        }

        // 탭 정리
        m_tabTotal.value        = false;
        m_tabWeapon.value       = false;
        m_tabArmor.value        = false;
        m_tabAccessoty.value    = false;

        // The tab that is turned on follows the target's group, not the group argument.
        if (m_destItemInfo.m_dbItem.Group == eItemGroup.ITEMGROUP_WEAPON)
        {
            m_tabWeapon.value       = true;
        }
        else if (m_destItemInfo.m_dbItem.Group == eItemGroup.ITEMGROUP_ARMOR)
        {
            m_tabArmor.value        = true;
        }
        else if (m_destItemInfo.m_dbItem.Group == eItemGroup.ITEMGROUP_ACCESSORY)
        {
            m_tabAccessoty.value    = true;
        }

        List<ItemInfo> itemInfoList = new List<ItemInfo>();
        for (int i = 0; i < ItemManager.Instance().GetItemInfoList().Count; ++i)
        {
            ItemInfo info = ItemManager.Instance().GetItemInfoList()[i];

            // Only unequipped inventory items can be material.
            if( info.m_equipType != eItemEquiptType.ItemEquiptType_Inven )
            {
                continue;
            }

            if (m_curTabMenu == eSmithyTabMenu.LevelUp)
            {
                if( m_destItemInfo.m_dbItem.Group == info.m_dbItem.Group )
                {
                    itemInfoList.Add(info);
                }
            }
            else if (m_curTabMenu == eSmithyTabMenu.Upgrade)
            {
                if( m_destItemInfo.m_dbItem.Group == info.m_dbItem.Group )
                {
                    itemInfoList.Add(info);
                }
            }
            else if (m_curTabMenu == eSmithyTabMenu.Mix)
            {
                // Mix takes items at Common.ITEM_LEVEL_MAX or above with the same group and grade
                // as the target.
                if( info.m_level >= Common.ITEM_LEVEL_MAX && m_destItemInfo.m_dbItem.Group == info.m_dbItem.Group && m_destItemInfo.m_dbItem.Grade == info.m_dbItem.Grade )
                {
                    itemInfoList.Add(info);
                }
            }
            else if (m_curTabMenu == eSmithyTabMenu.Transcendence)
            {
				// Transcendence takes another copy of the same item ID with the same grade.
				if(m_destItemInfo.m_itemID == info.m_itemID)
				{
                    if (info.m_dbItem.Grade == m_destItemInfo.m_dbItem.Grade) {
						itemInfoList.Add (info);
					}
				}
            }
			else if(m_curTabMenu == eSmithyTabMenu.Enchant)
			{
				if(	m_destItemInfo.m_dbItem.Group == info.m_dbItem.Group )
				{
					itemInfoList.Add (info);
				}
			}
        }

        if (m_sortAscending == true)
        {
            itemInfoList.Sort(SortByGradeAscending);
        }
        else
        {
            itemInfoList.Sort(SortByGradeDecending);
        }

        for (int i = 0; i < itemInfoList.Count; ++i)
        {
            ItemInfo itemInfo = itemInfoList[i];

            // The target itself is never offered as its own material.
            if (m_destItemInfo == itemInfo)
            {
                continue;
            }

            // With WEAPON as the group argument every filtered item passes; for any other group,
            // only items of that group are listed.
            if (group == eItemGroup.ITEMGROUP_WEAPON || itemInfo.m_dbItem.Group == group)
            {
                if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
                {
                    GameObject item = Instantiate(m_gridItemEquipment.gameObject) as GameObject;
                    if( item != null )
                    {
                        GuiSmithy_Equipment equipment = item.GetComponent<GuiSmithy_Equipment>();
                        if( equipment != null )
                        {
                            equipment.Reset();
                            equipment.SetItemInfo(itemInfo);
                        }

                        m_grid.AddChild(item.transform);
                        item.SetActive(true);
                        // Scale is set to one after the entry is parented under the grid.
                        item.transform.localScale = Vector3.one;                        
                    }
                }
            }
        }
        m_scrollView.ResetPosition();
    }

    public void OnClick_TabMenu(GameObject obj)
    {

    }

    public void OnClick_Tab(GameObject obj)
    {

    }

    /// <summary>
    /// Acts only when the clicked toggle is on; a toggle being switched off causes no rebuild.
    /// </summary>
    public void OnClick_TabSort(GameObject obj)
    {
        UIToggle toggle = obj.GetComponent<UIToggle>();
        if (toggle.name.Equals("GradeAscending") == true)
        {
            if (toggle.value == true)
            {
                m_sortAscending = true;
                Refresh_Item(m_curItemGroup);
            }
        }
        else if (toggle.name.Equals("GradeDecending") == true)
        {
            if (toggle.value == true)
            {
                m_sortAscending = false;
                Refresh_Item(m_curItemGroup);
            }
        }
    }

    public void Close_ItemPopup_Item()
    {
        m_itemPopup.Close();
    }

    /// <summary>
    /// Puts unit-equipped items first, then lower grade first, then higher level first within a
    /// grade, then orders by name. Example: grade 2 level 5 sorts before grade 2 level 3, and both
    /// sort before grade 3.
    /// </summary>
    public static int SortByGradeAscending(ItemInfo a1, ItemInfo a2)
    {
        if (a1.m_equipType != a2.m_equipType)
        {
            if (a1.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
            {
                return -1;
            }
            else if (a2.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
            {
                return 1;
            }
        }

        if (a1.m_dbItem.Grade < a2.m_dbItem.Grade)
        {
            return -1;
        }
        else if (a1.m_dbItem.Grade > a2.m_dbItem.Grade)
        {
            return 1;
        }
        else if (a1.m_level > a2.m_level)
        {
            return -1;
        }
        else if (a1.m_level < a2.m_level)
        {
            return 1;
        }

        return String.Compare(a1.m_dbItem.Name, a2.m_dbItem.Name);
    }

    /// <summary>
    /// Same as the ascending order except grades run from high to low; level and name ties break
    /// the same way. Example: grade 3 sorts before grade 2 level 5.
    /// </summary>
    public static int SortByGradeDecending(ItemInfo a1, ItemInfo a2)
    {
        if (a1.m_equipType != a2.m_equipType)
        {
            if (a1.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
            {
                return -1;
            }
            else if (a2.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
            {
                return 1;
            }
        }

        if (a1.m_dbItem.Grade > a2.m_dbItem.Grade)
        {
            return -1;
        }
        else if (a1.m_dbItem.Grade < a2.m_dbItem.Grade)
        {
            return 1;
        }
        else if (a1.m_level > a2.m_level)
        {
            return -1;
        }
        else if (a1.m_level < a2.m_level)
        {
            return 1;
        }

        return String.Compare(a1.m_dbItem.Name, a2.m_dbItem.Name);
    }
}
