/*
 * Runs the item detail popup. Open shows it, records the popup type and calls Reset, which finds
 * the widgets once and sets up the equip and sell buttons. SetItemInfo then stores the item, and
 * Refresh fills the level, exp bar, stats and inner item view. The button handlers check the
 * item's level, grade and equip state and show a message box when an action is not allowed;
 * otherwise they send an equip change or open the sell or smithy window with the item. Open must
 * precede SetItemInfo, because m_item is only looked up in Reset.
 */
using UnityEngine;

/// <summary>
/// 인벤토리 팝업 - 아이템
/// </summary>
public class GuiInventory_ItemPopup : MonoBehaviour
{
	private ItemInfo m_itemInfo;
	private GuiInventory_ItemPopup_Item m_item;
	private UILabel m_level;
	private UISlider m_exp;

	[SerializeField] private UILabel m_labelStatInfo;

	private GameObject m_equipIn;
	private GameObject m_equipOut;
	private GameObject m_sell;

	private GameObject m_btnItemMix;
	private GameObject m_btnItemTrenscendence;
	private UIButton m_btnItemUpgrade;

	/// <summary>
	/// Set by Open before Reset reads it.
	/// </summary>
	private eInventory_ItemPopupType m_type;

	public void Open( eInventory_ItemPopupType type )
	{
		if (!gameObject.activeSelf)
			gameObject.SetActive(true);

		m_type = type;

		Reset();
	}

	public void Close()
	{
		if (gameObject.activeSelf)
			gameObject.SetActive(false);
	}

	public bool IsOpen()
	{
		return gameObject.activeSelf;
	}

	public void Reset()
	{
		if(m_item == null)
			m_item = transform.Find("Frame/Item").GetComponent<GuiInventory_ItemPopup_Item>();

		// Clears the inner item view on every open, before a new item is set.
		m_item.Reset();

		if(m_level == null)
			m_level = transform.Find("Frame/Level").GetComponent<UILabel>();

		if(m_exp == null)
			m_exp = transform.Find("Frame/Exp").GetComponent<UISlider>();

		if(m_equipIn == null)
			m_equipIn = transform.Find("Frame/EquipIn").gameObject;

		if(m_equipOut == null)
			m_equipOut = transform.Find("Frame/EquipOut").gameObject;

		if(m_sell == null)
			m_sell = transform.Find("Frame/Sell").gameObject;

		if(m_btnItemMix == null)
			m_btnItemMix = transform.Find("Frame/Mix").gameObject;

		if(m_btnItemTrenscendence == null)
			m_btnItemTrenscendence = transform.Find("Frame/Transcendence").gameObject;

		if(m_btnItemUpgrade == null)
			m_btnItemUpgrade = transform.Find("Frame/Upgrade").GetComponent<UIButton>();

		// Only the character type sets these three buttons; other types leave them as the scene or
		// an earlier open left them.
		if(m_type == eInventory_ItemPopupType.Character)
		{
			m_equipIn.SetActive(false);
			m_equipOut.SetActive(true);
			m_sell.SetActive(false);
		}

		// The stat label is serialized rather than looked up, so it has to be assigned in the
		// scene.
		m_labelStatInfo.text = string.Empty;
	}

	public void Refresh()
	{
		// Nothing is refreshed until SetItemInfo has stored an item.
		if (m_itemInfo == null)
			return;

		// Mix is offered only below the top grade, which matches the grade check in OnClick_Mix.
		if (m_itemInfo.m_dbItem.Grade < Common.ITEM_GRADE_MAX)
			m_btnItemMix.SetActive(true);
		else
			m_btnItemMix.SetActive(false);

		m_labelStatInfo.text = string.Empty;
		m_labelStatInfo.text = UnitManager.Instance().RefreshItemStat(m_itemInfo);

		// ITEM_LEVEL_MAX is the level cap used throughout this popup. At or above it the bar shows
		// full instead of asking the table for a ratio.
		SetLevel(m_itemInfo.m_level, Common.ITEM_LEVEL_MAX);

		if (m_itemInfo.m_level >= Common.ITEM_LEVEL_MAX)
			SetExp(1);
		else
		{
			// Below the cap, the fill comes from the level table, using the item's exp and grade.
			float ratio = TableMgr.Instance().m_tableItemLevel.GetRatioExp(m_itemInfo.m_exp, m_itemInfo.m_dbItem.Grade);
			SetExp(ratio);
		}

		m_item.Refresh();
	}

	private void SetLevel( int value, int max )
	{
		// For example, level 5 against a cap of 30 reads "Lv 5/30".
		m_level.text = string.Format("Lv {0}/{1}", value, max);
	}

	private void SetExp( float ratio )
	{
		m_exp.value = ratio;
	}

	public void SetItemInfo( ItemInfo itemInfo )
	{
		m_itemInfo = itemInfo;
		// m_item is set by Reset, so this relies on Open having run.
		m_item.SetItemInfo(itemInfo);

		Refresh();
	}

	public void OnClick_EquipIn()
	{
		// Sends no equip request itself; it only refreshes the unit view, passes the item to the
		// inventory's ActiveSelect and closes.
		SingletonUi<GuiInventory>.Instance.Refresh_Unit();
		SingletonUi<GuiInventory>.Instance.ActiveSelect(m_itemInfo);
		Close();

	}

	public void OnClick_EquipOut()
	{
		int itemCount = ItemManager.Instance().GetItemCount(eItemEquiptType.ItemEquiptType_Inven);

		// Unequipping needs a free inventory slot: with a slot size of 50 and 50 items already in
		// the inventory, the message box shows and nothing is sent.
		if( UserInfoManager.Instance().m_equipmentSlotSize <= itemCount)
		{
			string text_notEnoughtInvenSlot = TableMgr.Instance().GetString("TEXT_GuiMsgBox_NotEnoughtInvenSlot");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_notEnoughtInvenSlot, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		PlayerInfo playerInfo = SingletonUi<GuiInventory>.Instance.GetUnitInfo();
		// The part byte comes from the item's m_itemPart, which the character slot stamps in its
		// SetItemInfo and ActiveSelect.
		NetGameServer.Instance().GAME_ITEM_EQUIP_CHANGE_REQ(playerInfo.unitSlot, m_itemInfo.m_itemSlot, (byte)eItemEquiptType.ItemEquiptType_Inven, (byte)m_itemInfo.m_itemPart);


		Close();
	}

	public void OnClick_Sell()
	{
		if(m_itemInfo == null)
			return;


		// Open runs first because its Reset clears the sell window's item; setting the item
		// afterwards keeps it.
		SingletonUi<GuiItemSell>.Instance.Open();
		SingletonUi<GuiItemSell>.Instance.SetItemInfo(m_itemInfo);
	}

	public void OnClick_LevelUp()
	{
		// Only the level cap blocks this; a null item passes the check and reaches the smithy as
		// it is.
		if(m_itemInfo != null && m_itemInfo.m_level >= Common.ITEM_LEVEL_MAX)
		{
			string text_alreadyMaxLevel = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_AlreadyMaxLevelEquiptment");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_alreadyMaxLevel, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		// Each smithy handler opens the tab with the current unit before setting the target item.
		SingletonUi<GuiSmithy>.Instance.Open(eSmithyTabMenu.LevelUp, SingletonUi<GuiInventory>.Instance.GetUnitInfo());
		SingletonUi<GuiSmithy>.Instance.SetDestItemInfo(m_itemInfo);
	}

	public void OnClick_Upgrade()
	{
		// Equipped items are refused before the level check, so only the message for the first
		// failing rule is shown.
		if(m_itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
		{
			string text_equipmentNotUpgrade = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_EquipmentNotUpgrade");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_equipmentNotUpgrade, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		if(m_itemInfo.m_level < Common.ITEM_LEVEL_MAX)
		{
			string text_notMax = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxLevelEquiptment");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_notMax, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		SingletonUi<GuiSmithy>.Instance.Open(eSmithyTabMenu.Upgrade, SingletonUi<GuiInventory>.Instance.GetUnitInfo());
		SingletonUi<GuiSmithy>.Instance.SetDestItemInfo(m_itemInfo);
	}

	public void OnClick_Enchant()
	{
		// Enchant opens with no checks.
		SingletonUi<GuiSmithy>.Instance.Open(eSmithyTabMenu.Enchant, SingletonUi<GuiInventory>.Instance.GetUnitInfo());
		SingletonUi<GuiSmithy>.Instance.SetDestItemInfo(m_itemInfo);
	}

	public void OnClick_Mix()
	{
		// Checks run in the order equipped, level, then grade; an equipped item at top grade gets
		// only the equipped message.
		if(m_itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Unit)
		{
			string text_equipmentNotMix = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_EquipmentNotMix");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_equipmentNotMix, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		if(m_itemInfo.m_level < Common.ITEM_LEVEL_MAX)
		{
			string text_notMax = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxLevelEquiptment");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_notMax, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		if(m_itemInfo.m_dbItem.Grade >= Common.ITEM_GRADE_MAX)
		{
			string text_overMaxGrade = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_AlreadyMaxGrade");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_overMaxGrade, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}

		SingletonUi<GuiSmithy>.Instance.Open(eSmithyTabMenu.Mix, SingletonUi<GuiInventory>.Instance.GetUnitInfo());
		SingletonUi<GuiSmithy>.Instance.SetDestItemInfo(m_itemInfo);
	}

	public void OnClick_Transcendence()
	{
		// Transcendence checks only the level cap, not equip state or grade.
		if(m_itemInfo.m_level < Common.ITEM_LEVEL_MAX)
		{
			string text_notMax = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxLevelEquiptment");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(text_notMax, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		 
		SingletonUi<GuiSmithy>.Instance.Open(eSmithyTabMenu.Transcendence, SingletonUi<GuiInventory>.Instance.GetUnitInfo());
		SingletonUi<GuiSmithy>.Instance.SetDestItemInfo(m_itemInfo);
	}

}
