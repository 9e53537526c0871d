using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Lobby jobs L2-L8 and L10 as typed at the host. A new account has Knight (leader), Archer and Warrior
// on both teams and a Short Sword, a Leather Armor and a Copper Ring; extras are { table id, exp, enchant }.
public class HeroItemTests
{
	static Play Start(int gold, int[][] heroes, int[][] items, int luby = 100)
	{
		Play play = new Play();
		play.Server.StartGold = gold;
		play.Server.StartLuby = luby;
		play.Server.StartHeroes.AddRange(heroes);
		play.Server.StartItems.AddRange(items);
		play.Login();
		return play;
	}

	static string[] Names(string screen)
	{
		return Regex.Matches(screen, @"GridItemCharacter\(Clone\)/Name: (\w+)").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void L2_TeamsSortingAndLeader()
	{
		using (Play play = Start(10000, new[] { new[] { 4, 0, 0 } }, new int[0][]))
		{
			play.Do("click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character.OnClick_Character",
				"click GuiInventory.OnClick_TeamOut", "wait 0.5");
			Assert.DoesNotContain("Team/Hero2/", play.Screen);
			Assert.Equal(new[] { "Knight", "Warrior", "Archer", "Mage" }, Names(play.Screen));
			// The Mage joins at slot 2, then is put there again: the lobby keeps one unit per hero.
			foreach (string n in new[] { "#4", "#3" })
				play.Do("click GuiMyCharacterList_Character" + n + ".OnClick_Character", "click GuiInventory.OnClick_TeamIn",
					"click GuiMyCharacterList_TeamCharacter#2.OnClick_Character", "wait 0.5");
			Assert.Equal(new[] { "Knight", "Warrior", "Mage", "Archer" }, Names(play.Screen));
			Assert.Contains("Team/Hero2/Level: Lv1", play.Screen);
			Assert.Equal(3, UnitManager.Instance().GetMyCharacaterList().Count);
			Assert.Equal(3, Regex.Matches(play.Do("show"), @"\[GuiLobbyUnitBar").Count);
			play.Do("toggle GuiMyCharacterList/TabPvp on", "click GuiMyCharacterList.OnButton_TabTeam TabPvp",
				"toggle GuiMyCharacterList/Sort/Grade on", "click GuiMyCharacterList.OnClick_SortType Sort/Grade");
			Assert.Contains("TabDungeon: [ ]", play.Screen);
			Assert.Equal(new[] { "Warrior", "Knight", "Mage", "Archer" }, Names(play.Screen));
			play.Do("click GuiMyCharacterList_Character.OnClick_Character", "click GuiInventory.OnClick_Leader",
				"click GuiMsgBox.Click_Ok", "wait 0.5");
			Assert.Contains("Frame/Character/Info/Leader: Leader", play.Screen);
			Assert.Equal(3, UnitManager.Instance().GetLeaderCharacter().unitID);
		}
	}

	[Fact]
	public void L3_HeroSell()
	{
		using (Play play = Start(10000, new[] { new[] { 4, 0, 0 } }, new int[0][]))
		{
			play.Do("click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character#4.OnClick_Character",
				"click GuiInventory.OnClick_Sell");
			Assert.Contains("Frame/Price: 400", play.Screen);
			play.Do("click GuiCharacterSell.OnClick_Sell", "wait 0.5");
			Assert.Contains("Gold: 10400", play.Screen);
			Assert.Contains("Count: 3/30", play.Screen);
			Assert.DoesNotContain("Mage", play.Screen);
		}
	}

	[Fact]
	public void L4_InventoryTabsSortEquipAndUnequip()
	{
		using (Play play = Start(10000, new int[0][], new[] { new[] { 202, 0, 0 } }))
		{
			play.Do("click GuiLobbyMenu.OnClick_Inventory");
			Assert.Contains("Frame/Character/Info/Def/Value: 10", play.Screen);
			Assert.Single(Regex.Matches(play.Screen, @"GridItemEquipment\(Clone\)/Name"));
			play.Do("toggle GuiInventory/Frame/Item/Tab/TabTotal on", "click GuiInventory.OnClick_Tab Frame/Item/Tab/TabTotal",
				"toggle GuiInventory/Frame/Item/Sort/Grade on", "click GuiInventory.OnClick_SortType Frame/Item/Sort/Grade");
			Assert.Equal(new[] { "Chain Mail", "Copper Ring", "Leather Armor", "Short Sword" },
				Regex.Matches(play.Screen, @"GridItemEquipment\(Clone\)/Name: (.+)").Select(m => m.Groups[1].Value).ToArray());
			play.Do("click GuiInventory_Equipment#3.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_EquipIn",
				"click GuiInventory_CharacterEquipment#5.OnClick_Slot", "wait 0.5");
			Assert.Contains("Frame/Character/Grid1/S5/Level: Lv1", play.Screen);
			Assert.Contains("Frame/Character/Info/Def/Value: 15", play.Screen);
			Assert.Contains("SlotCount: 3/30", play.Screen);
			play.Do("click GuiInventory_CharacterEquipment#5.OnClick_Slot", "click GuiInventory_ItemPopup.OnClick_EquipOut", "wait 0.5");
			Assert.Contains("Frame/Character/Grid1/S5/IconEmpty: Armor", play.Screen);
			Assert.Contains("Frame/Character/Info/Def/Value: 10", play.Screen);
			Assert.Contains("SlotCount: 4/30", play.Screen);
		}
	}

	[Fact]
	public void L5_ItemSell()
	{
		using (Play play = Start(10000, new int[0][], new int[0][]))
		{
			play.Do("click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Sell");
			Assert.Contains("Frame/Price: 100", play.Screen);
			play.Do("click GuiItemSell.OnClick_Sell", "wait 0.5");
			Assert.Contains("Gold: 10100", play.Screen);
			Assert.Contains("SlotCount: 2/30", play.Screen);
			Assert.DoesNotContain("Short Sword", play.Screen);
		}
	}

	[Fact]
	public void L6_ItemSlotPurchase()
	{
		using (Play play = Start(10000, new int[0][], new int[0][]))
		{
			play.Do("click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory.OnClick_ItemSlotAdd");
			Assert.Contains("Frame/SlotFrame/After/Value: 35", play.Screen);
			play.Do("click GuiBuyCharacterSlot.OnClick_BuyCharacterSlotSize", "wait 0.5");
			Assert.Contains("Purchase complete.", play.Screen);
			Assert.Contains("SlotCount: 3/35", play.Screen);
			Assert.Contains("Cash: 90", play.Screen);
		}
	}

	[Fact]
	public void L7_SmithyLevelUpEnchantUpgradeAndMix()
	{
		int[] sword = { 101, 0, 0 }, sword30 = { 101, 1450, 0 };
		using (Play play = Start(30000, new int[0][], new[] { sword, sword, sword30, sword30, sword30 }))
		{
			// The weapon tab lists three level-30 swords, then the level-1 ones.
			play.Do("click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory_Equipment#4.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_LevelUp",
				"click GuiSmithy_Equipment#4.OnClick_Equipment", "click GuiSmithy_LevelUp.OnClick_LevelUp", "wait 0.5");
			Assert.Contains("FrameLevelUp/Level: Lv 7/30", play.Screen);
			Assert.Contains("Gold: 29500", play.Screen);
			play.Do("click GuiSmithy.Close", "click GuiInventory_Equipment#4.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Enchant",
				"click GuiSmithy_Equipment#4.OnClick_Equipment", "click GuiSmithy_Enchant.OnClick_Enchant", "wait 0.5");
			Assert.Contains("FrameEnchant/Level: +1/3", play.Screen);
			play.Do("click GuiSmithy.Close", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Upgrade",
				"click GuiSmithy_Upgrade.OnClick_Upgrade", "wait 0.5");
			Assert.Contains("[GuiShopResultEquipment]\n  Frame/Name: Long Sword", play.Screen);
			play.Do("click GuiShopResultEquipment.OnClick_Ok", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Mix",
				"click GuiSmithy_Equipment.OnClick_Equipment", "click GuiSmithy_Mix.OnClick_Mix", "wait 0.5");
			Assert.Contains("[GuiShopResultEquipment]\n  Frame/Name: Long Sword", play.Screen);
			Assert.Contains("Gold: 19500", play.Screen);
			Assert.Equal(new[] { 102, 102, 101 }, ItemManager.Instance().GetItemInfoList().Where(i => i.m_dbItem.Group == eItemGroup.ITEMGROUP_WEAPON)
				.OrderByDescending(i => i.m_itemID).Select(i => i.m_itemID).ToArray());
		}
	}

	[Fact]
	public void L8_HeroEnchantSuccessAndFailureAndHeroMix()
	{
		int[] knight30 = { 1, 8700, 5 };
		using (Play play = Start(50000, new[] { knight30, knight30, new[] { 2, 0, 0 }, new[] { 8, 0, 0 }, new[] { 1, 0, 0 } }, new int[0][]))
		{
			// Off the team: the two level-30 Knights, then Archer, Archmage and Knight at level 1.
			play.Do("click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character#6.OnClick_Character",
				"click GuiInventory.OnClick_CharacterEnchant", "click GuiSmithyHero_Hero#4.OnClick_Equipment");
			Assert.Contains("Success rate 100%", play.Screen);
			play.Do("click GuiSmithyHero_Enchant.OnClick_Enchant", "wait 0.5");
			Assert.Contains("Frame/Success: Success", play.Screen);
			Assert.Contains("Frame/Hero/Enchant: +1", play.Screen);
			Assert.Contains("Gold: 49500", play.Screen);
			// A grade-1 material never lifts a grade-6 hero.
			play.Do("click GuiEnchatResultHero.Close", "click GuiSmithyHero.Close", "click GuiMyCharacterList_Character#7.OnClick_Character",
				"click GuiInventory.OnClick_CharacterEnchant", "click GuiSmithyHero_Hero#3.OnClick_Equipment", "click GuiSmithyHero_Enchant.OnClick_Enchant", "wait 0.5");
			Assert.Contains("Frame/Fail: Failed", play.Screen);
			Assert.Contains("Gold: 19500", play.Screen);
			play.Do("click GuiEnchatResultHero.Close", "click GuiSmithyHero.Close", "click GuiMyCharacterList_Character#4.OnClick_Character",
				"click GuiInventory.OnClick_CharacterMix", "click GuiSmithyHero_Hero.OnClick_Equipment", "click GuiSmithyHero_Mix.OnClick_Mix", "wait 0.5");
			Assert.Matches(@"\[GuiMixResultHero\]\n  Frame/Name: (Warrior|Mage)", play.Screen);
			Assert.Contains("Gold: 9500", play.Screen);
			Assert.Equal(5, UnitManager.Instance().GetMyAllCharacaterInfoList().Count);
		}
	}

	[Fact]
	public void L10_CollectionListsTheTableItemsOfEachTab()
	{
		using (Play play = Start(10000, new int[0][], new int[0][]))
		{
			play.Do("click GuiLobbyMenu.OnClick_AllList", "toggle GuiAllCharacterList/Frame/Tab/TabArmor on",
				"click GuiAllCharacterList.OnClick_TabItemType Frame/Tab/TabArmor");
			Assert.Contains("FrameItem/ItemCount/Count: 3/3", play.Screen);
			Assert.Equal(TableMgr.Instance().m_tableItem.m_list.Where(r => r.Group == eItemGroup.ITEMGROUP_ARMOR).Select(r => r.Icon),
				SingletonUi<GuiAllCharacterList>.Instance.GetComponentsInChildren<GuiAllCharacterList_Character>().Select(c => c.transform.Find("Icon").GetComponent<UITexture>().mainTexture.name));
		}
	}

	[Fact]
	public void RefusalsShowTheirMessages()
	{
		using (Play play = Start(0, new int[0][], new[] { new[] { 101, 0, 0 } }, luby: 5))
		{
			play.Do("click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character.OnClick_Character", "click GuiInventory.OnClick_Sell");
			Assert.Contains("Msg: A hero in a team cannot be sold.", play.Screen);
			play.Do("click GuiMsgBox.Click_Ok", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_LevelUp",
				"click GuiSmithy_Equipment.OnClick_Equipment", "click GuiSmithy_LevelUp.OnClick_LevelUp");
			Assert.Contains("Msg: Not enough gold.", play.Screen);
			play.Do("click GuiMsgBox.Click_Ok", "click GuiSmithy.Close", "click GuiInventory.OnClick_ItemSlotAdd",
				"click GuiBuyCharacterSlot.OnClick_BuyCharacterSlotSize", "wait 0.5");
			Assert.Contains("Msg: Not enough luby.", play.Screen);
			Assert.Contains("SlotCount: 4/30", play.Screen);
		}
	}
}
