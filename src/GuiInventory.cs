/*
 * Drives an inventory screen that pairs one selected hero with the player's unequipped items. Open
 * activates the object and binds widgets through Reset. It then selects the leader hero through
 * SetUnitInfo, closes both item popups and rebuilds the item grid for the stored group.
 * SetUnitInfo swaps the preview model under the spawn point and fills level, stars and exp, then
 * Refresh_Unit updates team buttons, eight equipment slots and stat totals. Refresh_Item rebuilds
 * the grid from the item manager, ordered by the comparer chosen with m_sortLevel. Button handlers
 * check the hero's state here, then hand off to message boxes, other screens or server requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuiInventory : SingletonUi<GuiInventory>
{
	/// <summary>
	/// Template row cloned once per listed item in Refresh_Item; Reset deactivates it on every call
	/// so the template itself stays hidden in the grid.
	/// </summary>
	private GuiInventory_Equipment m_gridItemEquipment;
	private UIGrid m_grid;
	private UIScrollView m_scrollView;
	/// <summary>
	/// Group last passed to Refresh_Item. It starts at weapons and persists, so Open shows the
	/// weapon list at first and afterwards whichever tab was last chosen.
	/// </summary>
	private eItemGroup m_curItemGroup = eItemGroup.ITEMGROUP_WEAPON;
	private UIGrid m_characterEquipmentGrid1;
	/// <summary>
	/// Filled once from Grid1's children in child order; Refresh_Unit indexes entries 0 to 7, so
	/// Grid1 needs at least eight slot children.
	/// </summary>
	private List<GuiInventory_CharacterEquipment> m_characterEquipmentList = new List<GuiInventory_CharacterEquipment>();
	private UILabel m_equipmentSlotCount;
	private UILabel m_upgradeStone;
	/// <summary>
	/// True selects SortByLevel and false selects SortByGrade; only OnClick_SortType changes it.
	/// </summary>
	private bool m_sortLevel = true;
	/// <summary>
	/// Selected hero, null until SetUnitInfo runs; most handlers and Refresh_Unit read it.
	/// </summary>
	private PlayerInfo m_unitInfo;
	private UIButton m_levelUp;
	private UIButton m_enchant;
	private UIButton m_mix;
	private UIButton m_transcendence;
	private UIButton m_skill;
	[SerializeField]
	private UIButton m_teamIn;
	[SerializeField]
	private UIButton m_teamOut;
	[SerializeField]
	private UIButton m_leaderChange;
	[SerializeField]
	private UIButton m_characterChange;
	[SerializeField]
	private UILabel m_lvName;
	[SerializeField]
	private UISlider m_exp;
	[SerializeField]
	private GameObject m_leaderIcon;
	/// <summary>
	/// Star1 to Star6, collected once in Reset; SetStar leaves at most one of them visible.
	/// </summary>
	private List<GameObject> m_starList = new List<GameObject>();
	private UILabel m_totalHp;
	private UILabel m_totalAtk;
	private UILabel m_totalDef;
	private GameObject m_btnCharacterMix;
	private GameObject m_btnCharacterTrenscendence;
	private GameObject m_rtSpawnPoint;
	/// <summary>
	/// Preview model drawn from the unit pool for the current hero; SetUnitInfo destroys the
	/// previous one before fetching the next.
	/// </summary>
	private UnitCharacter m_rtCharacter;
	[SerializeField]
	private GuiInventory_ItemPopup m_itemPopup_Item;
	[SerializeField]
	private GuiInventory_ItemPopup m_itemPopup_Character;

	public eItemGroup GetCurItemGroup()
	{
		return this.m_curItemGroup;
	}

	private void SetSlotCount(int cur, int max)
	{
		// For example, 37 unequipped items with 50 slots shows "37/50".
		this.m_equipmentSlotCount.text = string.Format("{0}/{1}", cur, max);
	}

	private void SetUpgradeStone(int value)
	{
		this.m_upgradeStone.text = string.Format("{0}", value);
	}

	public PlayerInfo GetUnitInfo()
	{
		return this.m_unitInfo;
	}

	public void SetUnitInfo(PlayerInfo unitInfo)
	{
		this.m_unitInfo = unitInfo;
		// Reset hides these two widgets when no hero is selected, so they are shown again here.
		this.m_lvName.gameObject.SetActive(true);
		this.m_exp.gameObject.SetActive(true);
		// A leader flag of 1 hides the leader-change button, since that hero already leads.
		if (unitInfo.leader == 1)
		{
			this.m_leaderChange.gameObject.SetActive(false);
		}
		else
		{
			this.m_leaderChange.gameObject.SetActive(true);
		}
		if (this.m_rtCharacter != null)
		{
			// The old preview is destroyed first so two models never stack under the spawn point.
			this.m_rtCharacter.Destroy();
			this.m_rtCharacter = null;
		}
		this.m_rtCharacter = UnitManager.Instance().GetUnitCharacterFromPool(this.m_unitInfo.unitID);
		if (this.m_rtCharacter != null)
		{
			this.m_rtCharacter.gameObject.SetActive(true);
			this.m_rtCharacter.SetUnitInfo(unitInfo);
			// Parenting to the spawn point and zeroing the local position places the model at the
			// spawn point.
			this.m_rtCharacter.transform.parent = this.m_rtSpawnPoint.transform;
			this.m_rtCharacter.transform.localPosition = Vector3.zero;
			Vector3 localScale = this.m_rtCharacter.transform.localScale;
			// A negative x scale mirrors the model; flipping the sign, for example -1.2 to 1.2,
			// makes the preview face the default way.
			if (localScale.x < 0f)
			{
				localScale.x *= -1f;
				this.m_rtCharacter.transform.localScale = localScale;
			}
			this.m_rtCharacter.State = Unit.eState.Idle;
		}
		TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(this.m_unitInfo.unitID);
		// The Korean setting shows param.Name and every other language shows param.NameEng, so
		// this branch decides which table column each language reads.
		if (UserInfoManager.Instance().m_language == TableString.ELauange.KOREAN)
		{
			// The cap passed here is UNIT_LEVEL_MAX, the same level that OnClick_CharacterMix and
			// OnClick_CharacterTranscendence require.
			this.SetLvName(this.m_unitInfo.level, Common.UNIT_LEVEL_MAX, param.Name, this.m_unitInfo.enchant);
		}
		else
		{
			this.SetLvName(this.m_unitInfo.level, Common.UNIT_LEVEL_MAX, param.NameEng, this.m_unitInfo.enchant);
		}
		this.SetStar(param.Grade);
		// The exp ratio depends on both exp and grade and is written straight to the slider value.
		float ratio = TableMgr.Instance().m_tableCharacterLevel.GetRatioExp(this.m_unitInfo.exp, param.Grade);
		this.SetExp(ratio);
		// Refresh_Unit reads m_unitInfo without a null check, so it has to run after the field is
		// set above.
		this.Refresh_Unit();
	}

	/// <summary>
	/// For example, level 12, cap 50, name "Hero" and enchant 3 give "Lv 12/50 Hero +3"; with
	/// enchant 0 the "+" suffix is dropped.
	/// </summary>
	private void SetLvName(int curLevel, int maxLevel, string name, int enchant)
	{
		if (enchant > 0)
		{
			this.m_lvName.text = string.Format("Lv {0}/{1} {2} +{3}", curLevel, maxLevel, name, enchant);
		}
		else
		{
			this.m_lvName.text = string.Format("Lv {0}/{1} {2}", curLevel, maxLevel, name);
		}
	}

	/// <summary>
	/// Only the star at index grade - 1 is active, so grade 3 lights Star3 alone; grade 0, as Reset
	/// passes, or any grade above the list count hides every star.
	/// </summary>
	private void SetStar(int unitGrade)
	{
		for (int i = 0; i < this.m_starList.Count; i++)
		{
			if (unitGrade - 1 == i)
			{
				this.m_starList[i].SetActive(true);
			}
			else
			{
				this.m_starList[i].SetActive(false);
			}
		}
	}

	private void SetExp(float ratio)
	{
		this.m_exp.value = ratio;
	}

	public void Reset()
	{
		// Each lookup runs only while its field is null, so repeated calls rebind nothing already
		// found. Transform.Find returns null for a path that is not in the prefab, and the chained
		// call then throws NullReferenceException.
		if (this.m_gridItemEquipment == null)
		{
			this.m_gridItemEquipment = base.transform.Find("Frame/Item/Scroll View/GridItemEquipment").GetComponent<GuiInventory_Equipment>();
		}
		this.m_gridItemEquipment.gameObject.SetActive(false);
		if (this.m_grid == null)
		{
			this.m_grid = base.transform.Find("Frame/Item/Scroll View/Grid").GetComponent<UIGrid>();
		}
		if (this.m_scrollView == null)
		{
			this.m_scrollView = base.transform.Find("Frame/Item/Scroll View").GetComponent<UIScrollView>();
		}
		if (this.m_equipmentSlotCount == null)
		{
			this.m_equipmentSlotCount = base.transform.Find("Frame/Item/Frame/SlotCount").GetComponent<UILabel>();
		}
		if (this.m_upgradeStone == null)
		{
			this.m_upgradeStone = base.transform.Find("Frame/Item/Frame/UpgradeStone/Value").GetComponent<UILabel>();
		}
		if (this.m_starList.Count == 0)
		{
			// The count of six must match the Star1 to Star6 children under StarList.
			for (int i = 0; i < 6; i++)
			{
				int index = i + 1;
				GameObject star = base.transform.Find("Frame/Character/Info/StarList/Star" + index).gameObject;
				this.m_starList.Add(star);
			}
		}
		if (this.m_totalHp == null)
		{
			this.m_totalHp = base.transform.Find("Frame/Character/Info/Hp/Value").GetComponent<UILabel>();
		}
		if (this.m_totalAtk == null)
		{
			this.m_totalAtk = base.transform.Find("Frame/Character/Info/Atk/Value").GetComponent<UILabel>();
		}
		if (this.m_totalDef == null)
		{
			this.m_totalDef = base.transform.Find("Frame/Character/Info/Def/Value").GetComponent<UILabel>();
		}
		if (this.m_rtSpawnPoint == null)
		{
			this.m_rtSpawnPoint = base.transform.Find("Frame/Character/RTCamera/SpawnPoint").gameObject;
		}
		if (this.m_characterEquipmentGrid1 == null)
		{
			this.m_characterEquipmentGrid1 = base.transform.Find("Frame/Character/Grid1").GetComponent<UIGrid>();
		}
		if (this.m_btnCharacterMix == null)
		{
			this.m_btnCharacterMix = base.transform.Find("Frame/CharacterMenu/Mix").gameObject;
		}
		if (this.m_btnCharacterTrenscendence == null)
		{
			this.m_btnCharacterTrenscendence = base.transform.Find("Frame/CharacterMenu/Transcend").gameObject;
		}
		// Equipment slots take their number from their grid position; slot i + 1 sits at index i,
		// which matches the 1-based m_itemList read in Refresh_Unit.
		if (this.m_characterEquipmentList.Count == 0)
		{
			for (int i = 0; i < this.m_characterEquipmentGrid1.GetChildList().Count; i++)
			{
				GuiInventory_CharacterEquipment slot = this.m_characterEquipmentGrid1.GetChild(i).GetComponent<GuiInventory_CharacterEquipment>();
				slot.Reset();
				slot.SetIconEmpty(i + 1);
				this.m_characterEquipmentList.Add(slot);
			}
		}
		// With no hero selected, only display widgets are cleared and the team and leader buttons
		// hidden; m_unitInfo stays null, and the sell and smithy handlers allow for that.
		if (this.m_unitInfo == null)
		{
			this.m_lvName.gameObject.SetActive(false);
			this.SetStar(0);
			this.m_exp.gameObject.SetActive(false);
			this.m_leaderIcon.gameObject.SetActive(false);
			this.m_totalHp.text = "-";
			this.m_totalAtk.text = "-";
			this.m_totalDef.text = "-";
			this.m_teamIn.gameObject.SetActive(false);
			this.m_teamOut.gameObject.SetActive(false);
			this.m_leaderChange.gameObject.SetActive(false);
		}
	}

	public void Open()
	{
		// Reset and SetUnitInfo need the widgets under this object, so the object is activated
		// before them.
		if (!base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(true);
		}
		// Reset must come before SetUnitInfo, because SetUnitInfo places the preview under
		// m_rtSpawnPoint, which Reset binds.
		this.Reset();
		PlayerInfo leaderCharacter = UnitManager.Instance().GetLeaderCharacter();
		// With no leader returned, m_unitInfo keeps any hero chosen earlier; Reset's blank state
		// applies only while none was ever set.
		if (leaderCharacter != null)
		{
			this.SetUnitInfo(leaderCharacter);
		}
		this.Close_ItemPopup_Item();
		this.Close_ItemPopup_Character();
		this.Refresh_Item(this.m_curItemGroup);
	}

	public void Close()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(false);
		}
		this.Close_ItemPopup_Item();
		this.Close_ItemPopup_Character();
		StageLobby stageLobby = StageManager.Instance().CurrentStage as StageLobby;
		// The lobby returns to its main menu unless the current menu is Hero or HeroArena, which
		// keep their own menu after this screen closes.
		if (stageLobby != null && stageLobby.EStageMenu != EStageLobbyMenu.Hero && stageLobby.EStageMenu != EStageLobbyMenu.HeroArena)
		{
			stageLobby.ChangeMenu(EStageLobbyMenu.Main);
		}
	}

	public void Open_ItemPopup_Item(ItemInfo itemInfo)
	{
		// The popup type passed to Open is what separates this inventory popup from the character
		// popup opened below.
		this.m_itemPopup_Item.Open(eInventory_ItemPopupType.Inventory);
		this.m_itemPopup_Item.SetItemInfo(itemInfo);
	}

	public void Close_ItemPopup_Item()
	{
		this.m_itemPopup_Item.Close();
	}

	public void Open_ItemPopup_Character(ItemInfo itemInfo)
	{
		this.m_itemPopup_Character.Open(eInventory_ItemPopupType.Character);
		this.m_itemPopup_Character.SetItemInfo(itemInfo);
	}

	public void Close_ItemPopup_Character()
	{
		this.m_itemPopup_Character.Close();
	}

	public void Refresh_Unit()
	{
		// The leader icon and the team buttons follow the hero's flags, so they change as soon as
		// m_unitInfo is updated.
		TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(this.m_unitInfo.unitID);
		if (this.m_unitInfo.leader == 1)
		{
			this.m_leaderIcon.gameObject.SetActive(true);
		}
		else
		{
			this.m_leaderIcon.gameObject.SetActive(false);
		}
		// The team type of GuiMyCharacterList picks which flag decides the buttons: team for
		// dungeon, teamPvp for pvp. Any other type hides both buttons.
		if (SingletonUi<GuiMyCharacterList>.Instance.TeamType == ETeamType.TeamType_Dungeon)
		{
			if (this.m_unitInfo.team == 1)
			{
				this.m_teamIn.gameObject.SetActive(false);
				this.m_teamOut.gameObject.SetActive(true);
			}
			else
			{
				this.m_teamIn.gameObject.SetActive(true);
				this.m_teamOut.gameObject.SetActive(false);
			}
		}
		else if (SingletonUi<GuiMyCharacterList>.Instance.TeamType == ETeamType.TeamType_Pvp)
		{
			if (this.m_unitInfo.teamPvp == 1)
			{
				this.m_teamIn.gameObject.SetActive(false);
				this.m_teamOut.gameObject.SetActive(true);
			}
			else
			{
				this.m_teamIn.gameObject.SetActive(true);
				this.m_teamOut.gameObject.SetActive(false);
			}
		}
		else
		{
			this.m_teamIn.gameObject.SetActive(false);
			this.m_teamOut.gameObject.SetActive(false);
		}
		// The loop reads m_itemList entries 1 to 8, so that list needs at least nine entries, and
		// entry i fills equipment slot i - 1.
		for (int i = 1; i < 9; i++)
		{
			int itemSlot = this.m_unitInfo.m_itemList[i];
			// An item slot of 0 or below marks an empty slot. When a positive item slot has no
			// matching ItemInfo, the slot stays reset but gets no empty icon.
			if (itemSlot > 0)
			{
				this.m_characterEquipmentList[i - 1].Reset();
				ItemInfo itemInfo = ItemManager.Instance().FindItemInfo(itemSlot);
				if (itemInfo != null)
				{
					this.m_characterEquipmentList[i - 1].SetItemInfo(itemInfo);
				}
			}
			else
			{
				this.m_characterEquipmentList[i - 1].Reset();
				this.m_characterEquipmentList[i - 1].SetIconEmpty(i);
			}
		}
		// An open character popup is refreshed so it matches the slots just redrawn.
		if (this.m_itemPopup_Character.IsOpen())
		{
			this.m_itemPopup_Character.Refresh();
		}
		if (this.m_rtCharacter != null)
		{
			// RefreshStat runs before the totals are read so they reflect current equipment; with
			// no preview model the totals keep their previous text.
			UnitManager.Instance().RefreshStat(this.m_rtCharacter.GetUnitInfo());
			this.m_totalHp.text = string.Format("{0}", this.m_rtCharacter.GetUnitInfo().hp);
			this.m_totalAtk.text = string.Format("{0}", this.m_rtCharacter.GetUnitInfo().atk);
			this.m_totalDef.text = string.Format("{0}", this.m_rtCharacter.GetUnitInfo().def);
		}
	}

	public void Refresh_Item(eItemGroup group)
	{
		// Before Reset binds m_grid this returns at once, and the group is not stored.
		if (this.m_grid == null)
		{
			return;
		}
		this.m_curItemGroup = group;
		List<Transform> childList = this.m_grid.GetChildList();
		for (int i = 0; i < childList.Count; i++)
		{
			// DestroyImmediate removes old rows at once rather than at frame end, so the grid's
			// children are only the rows added below.
			UnityEngine.Object.DestroyImmediate(childList[i].gameObject);
		}
		// Only unequipped items are collected. Their total fills the slot counter whatever tab
		// is chosen, so the counter compares against slot capacity and not against the rows shown.
		List<ItemInfo> invenItemList = new List<ItemInfo>();
		for (int i = 0; i < ItemManager.Instance().GetItemInfoList().Count; i++)
		{
			ItemInfo itemInfo = ItemManager.Instance().GetItemInfoList()[i];
			if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
			{
				invenItemList.Add(itemInfo);
			}
		}
		// Sorting happens before the group filter, so every tab shows its subset in the same
		// order.
		if (this.m_sortLevel)
		{
			invenItemList.Sort(new Comparison<ItemInfo>(GuiInventory.SortByLevel));
		}
		else
		{
			invenItemList.Sort(new Comparison<ItemInfo>(GuiInventory.SortByGrade));
		}
		for (int i = 0; i < invenItemList.Count; i++)
		{
			ItemInfo itemInfo = invenItemList[i];
			// ITEMGROUP_NULL, sent by the Total tab, lets every item through; any other group
			// keeps only items whose table group matches.
			if (group == eItemGroup.ITEMGROUP_NULL || itemInfo.m_dbItem.Group == group)
			{
				if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
				{
					GameObject newItem = UnityEngine.Object.Instantiate<GameObject>(this.m_gridItemEquipment.gameObject);
					if (newItem != null)
					{
						GuiInventory_Equipment equipment = newItem.GetComponent<GuiInventory_Equipment>();
						if (equipment != null)
						{
							equipment.Reset();
							equipment.SetItemInfo(itemInfo);
						}
						this.m_grid.AddChild(newItem.transform);
						newItem.SetActive(true);
						// The clone's scale is set to one after it is added to the grid.
						newItem.transform.localScale = Vector3.one;
					}
				}
			}
		}
		// The scroll view returns to its start position after each rebuild.
		this.m_scrollView.ResetPosition();
		int invenItemCount = 0;
		for (int i = 0; i < invenItemList.Count; i++)
		{
			ItemInfo itemInfo = invenItemList[i];
			if (itemInfo.m_equipType == eItemEquiptType.ItemEquiptType_Inven)
			{
				invenItemCount++;
			}
		}
		this.SetSlotCount(invenItemCount, UserInfoManager.Instance().m_equipmentSlotSize);
		this.SetUpgradeStone(UserInfoManager.Instance().m_upgradeStone);
		if (this.m_itemPopup_Item.IsOpen())
		{
			this.m_itemPopup_Item.Refresh();
		}
	}

	public void OnClick_TeamIn()
	{
		// Team placement is delegated to the character list screen, and this screen closes
		// afterwards.
		SingletonUi<GuiMyCharacterList>.Instance.SelectTeamIn(this.m_unitInfo);
		this.Close();
	}

	public void OnClick_TeamOut()
	{
		ETeamType teamType = SingletonUi<GuiMyCharacterList>.Instance.TeamType;
		int userIndex = (int)UserInfoManager.Instance().m_userIndex;
		// Only a server request is sent, with the current team type; nothing here refreshes the
		// screen.
		NetGameServer.Instance().GAME_CHARACTER_TEAM_CHANGE_REQ(userIndex, this.m_unitInfo.unitSlot, (byte)teamType, 0, 0);
	}

	public void OnClick_TeamOutAll()
	{
		int userIndex = (int)UserInfoManager.Instance().m_userIndex;
		// Same request as OnClick_TeamOut, but with 0 as the team type argument instead of the
		// current team type.
		NetGameServer.Instance().GAME_CHARACTER_TEAM_CHANGE_REQ(userIndex, this.m_unitInfo.unitSlot, 0, 0, 0);
	}

	public void OnClick_Leader()
	{
		string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_ConfirmLeader");
		// The box gets this object and the method name as a string, so OnCharacterLeader must keep
		// that exact name for the confirmation to reach it.
		SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, base.gameObject, "OnCharacterLeader", string.Empty, GuiMsgBox.eType.OK_CANCEL, null);
	}

	private void OnCharacterLeader()
	{
		int userIndex = (int)UserInfoManager.Instance().m_userIndex;
		// Runs only from the confirmation box and sends the hero's slot and unit ID with the
		// leader-change request.
		NetGameServer.Instance().GAME_CHARACTER_LEADER_CHANGE_REQ(userIndex, this.m_unitInfo.unitSlot, this.m_unitInfo.unitID);
	}

	public void OnClick_Sell()
	{
		if (this.m_unitInfo == null)
		{
			return;
		}
		// The team check comes first, so a leader that is also in a team gets the team message.
		if (this.m_unitInfo.team > 0 || this.m_unitInfo.teamPvp > 0)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotSellTeamCharacter");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.leader > 0)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotSellLeaderCharacter");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		SingletonUi<GuiCharacterSell>.Instance.Open();
		SingletonUi<GuiCharacterSell>.Instance.SetUnitInfo(this.m_unitInfo);
	}

	public void OnClick_CharacterChange()
	{
		// Close runs before the menu change, so its own menu switch sees the current menu, not
		// Hero.
		this.Close();
		StageLobby stageLobby = StageManager.Instance().CurrentStage as StageLobby;
		if (stageLobby != null)
		{
			stageLobby.ChangeMenu(EStageLobbyMenu.Hero);
		}
	}

	public void OnClick_Tab(GameObject obj)
	{
		// A toggle calls this both when switching on and off; only the one turning on rebuilds, so
		// one tab change rebuilds the grid once. The names must match the tab GameObjects.
		UIToggle toggle = obj.GetComponent<UIToggle>();
		if (toggle.name.Equals("TabTotal"))
		{
			if (toggle.value)
			{
				this.Refresh_Item(eItemGroup.ITEMGROUP_NULL);
			}
		}
		else if (toggle.name.Equals("TabWeapon"))
		{
			if (toggle.value)
			{
				this.Refresh_Item(eItemGroup.ITEMGROUP_WEAPON);
			}
		}
		else if (toggle.name.Equals("TabArmor"))
		{
			if (toggle.value)
			{
				this.Refresh_Item(eItemGroup.ITEMGROUP_ARMOR);
			}
		}
		else if (toggle.name.Equals("TabAccessory"))
		{
			if (toggle.value)
			{
				this.Refresh_Item(eItemGroup.ITEMGROUP_ACCESSORY);
			}
		}
		else if (toggle.name.Equals("TabRune") && toggle.value)
		{
			this.Refresh_Item(eItemGroup.ITEMGROUP_TRANSCENDENCE);
		}
	}

	public void OnClick_ItemSlotAdd()
	{
		// At or above ITEM_SLOT_MAX a message box is shown instead of the slot shop.
		if (UserInfoManager.Instance().m_equipmentSlotSize >= Common.ITEM_SLOT_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_FullBuyCharacterSlot");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		// The buy screen is opened before SetProduct tells it which product to offer.
		SingletonUi<GuiBuyCharacterSlot>.Instance.Open();
		SingletonUi<GuiBuyCharacterSlot>.Instance.SetProduct(eShopProductType.ShopProductType_ItemSlot);
	}

	public void OnClick_SortType(GameObject obj)
	{
		UIToggle toggle = obj.GetComponent<UIToggle>();
		// As with the tabs, only the toggle turning on changes the sort, and the grid is rebuilt
		// for the current group.
		if (toggle.name.Equals("Level"))
		{
			if (toggle.value)
			{
				this.m_sortLevel = true;
				this.Refresh_Item(this.m_curItemGroup);
			}
		}
		else if (toggle.name.Equals("Grade"))
		{
			if (toggle.value)
			{
				this.m_sortLevel = false;
				this.Refresh_Item(this.m_curItemGroup);
			}
		}
	}

	public void ActiveSelect(ItemInfo itemInfo)
	{
		for (int i = 0; i < this.m_characterEquipmentList.Count; i++)
		{
			// Each equipment slot gets the same item, so every slot handles the selection itself.
			this.m_characterEquipmentList[i].ActiveSelect(itemInfo);
		}
	}

	public void OnClick_CharacterLevelUp()
	{
		if (this.m_unitInfo == null)
		{
			return;
		}
	}

	public void OnClick_CharacterEnchant()
	{
		// Opens the smithy on its Enchant tab with the current hero, with no checks here.
		SingletonUi<GuiSmithyHero>.Instance.Open(eSmithyHeroTabMenu.Enchant);
		SingletonUi<GuiSmithyHero>.Instance.SetDestItemInfo(this.m_unitInfo);
	}

	public void OnClick_CharacterMix()
	{
		if (this.m_unitInfo == null)
		{
			return;
		}
		// Checks run in order: level, enchant, grade, team, leader. Only the first one that fails
		// shows a message, so a hero below the level cap who is also in a team sees only the level
		// message.
		if (this.m_unitInfo.level < Common.UNIT_LEVEL_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxLevelHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.enchant < Common.UNIT_ENCHANT_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxEnchantHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(this.m_unitInfo.unitID);
		// A hero already at HERO_GRADE_MAX or above is refused before the team and leader checks.
		if (param.Grade >= Common.HERO_GRADE_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_AlreadyMaxGrade");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.team > 0 || this.m_unitInfo.teamPvp > 0)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotMixTeamHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.leader > 0)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotMixLeaderHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		SingletonUi<GuiSmithyHero>.Instance.Open(eSmithyHeroTabMenu.Mix);
		SingletonUi<GuiSmithyHero>.Instance.SetDestItemInfo(this.m_unitInfo);
	}

	public void OnClick_CharacterUpgrade()
	{
	}

	public void OnClick_CharacterTranscendence()
	{
		if (this.m_unitInfo == null)
		{
			return;
		}
		// The checks and messages are the same as in OnClick_CharacterMix, and this also opens the
		// smithy on its Mix tab.
		if (this.m_unitInfo.level < Common.UNIT_LEVEL_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxLevelHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.enchant < Common.UNIT_ENCHANT_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_NotMaxEnchantHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		TableCharacter.Param param = TableMgr.Instance().m_tableCharacter.FindUnit(this.m_unitInfo.unitID);
		if (param.Grade >= Common.HERO_GRADE_MAX)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Smithy_AlreadyMaxGrade");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.team > 0 || this.m_unitInfo.teamPvp > 0)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotMixTeamHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		if (this.m_unitInfo.leader > 0)
		{
			string msg = TableMgr.Instance().GetString("TEXT_GuiMsgBox_Shop_NotMixLeaderHero");
			SingletonUiSystem<GuiMsgBox>.Instance.Open(msg, null, string.Empty, string.Empty, GuiMsgBox.eType.OK, null);
			return;
		}
		SingletonUi<GuiSmithyHero>.Instance.Open(eSmithyHeroTabMenu.Mix);
		SingletonUi<GuiSmithyHero>.Instance.SetDestItemInfo(this.m_unitInfo);
	}

	/// <summary>
	/// Orders by level descending, then table grade descending, then name ascending via
	/// string.Compare. For example, levels 10 and 7 put the level 10 item first; at equal levels
	/// grade 4 comes before grade 2.
	/// </summary>
	public static int SortByLevel(ItemInfo a1, ItemInfo a2)
	{
		if (a1.m_level > a2.m_level)
		{
			return -1;
		}
		if (a1.m_level < a2.m_level)
		{
			return 1;
		}
		if (a1.m_dbItem.Grade > a2.m_dbItem.Grade)
		{
			return -1;
		}
		if (a1.m_dbItem.Grade < a2.m_dbItem.Grade)
		{
			return 1;
		}
		return string.Compare(a1.m_dbItem.Name, a2.m_dbItem.Name);
	}

	/// <summary>
	/// Same keys as SortByLevel with grade and level swapped: grade descending, then level
	/// descending, then name ascending.
	/// </summary>
	public static int SortByGrade(ItemInfo a1, ItemInfo a2)
	{
		if (a1.m_dbItem.Grade > a2.m_dbItem.Grade)
		{
			return -1;
		}
		if (a1.m_dbItem.Grade < a2.m_dbItem.Grade)
		{
			return 1;
		}
		if (a1.m_level > a2.m_level)
		{
			return -1;
		}
		if (a1.m_level < a2.m_level)
		{
			return 1;
		}
		return string.Compare(a1.m_dbItem.Name, a2.m_dbItem.Name);
	}
}
