/*
 * Drives the lobby's hero and item jobs, which are team edits, selling, equipment, slot purchase,
 * smithy work and the collection, through typed shell commands. Start boots a game with extra
 * heroes and items through the settings. It then sets the stub's starting gold and luby and logs
 * in, so every test begins from a known purse. Send is used wherever the screen changes only after
 * a server reply: it runs the commands, then polls until a given text appears or, with a leading
 * '!', disappears. Names reads hero names in list order so sorts can be compared as arrays.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Lobby jobs L2-L8 and L10 as typed at the host. A new account has Knight (leader), Archer and Warrior
// on both teams and a Short Sword, a Leather Armor and a Copper Ring; extras as the host's --start-heroes/--start-items.
public class HeroItemTests
{
	static Play Start(int gold, string heroes = "", string items = "", int luby = 100)
	{
		// Heroes and items go in through configure because Game.Boot reads the settings.
		Play play = new Play(configure: s => { s.StartHeroes = heroes; s.StartItems = items; });
		// StartGold and StartLuby are set after boot but before Login, so the account created at
		// login gets them.
		play.Server.StartGold = gold;
		play.Server.StartLuby = luby;
		play.Login();
		return play;
	}

	// Runs the commands, then frames until the reply shows: the text appears (or, after '!', goes).
	static string Send(Play play, string until, params string[] lines)
	{
		play.Do(lines);
		// For example, "![GuiInventory]" waits until "[GuiInventory]" is gone, and "Gold: 10400"
		// waits until that text shows.
		bool gone = until.StartsWith("!");
		// TrimStart removes every leading '!'. If the condition never holds, Until stops after 6 s
		// and returns the screen as it is, and the assertion that follows reports the failure.
		return play.Until(() => play.Screen.Contains(until.TrimStart('!')) != gone);
	}

	static string[] Names(string screen)
	{
		// Only word characters are captured, so each hero name is one word.
		return Regex.Matches(screen, @"GridItemCharacter\(Clone\)/Name: (\w+)").Select(m => m.Groups[1].Value).ToArray();
	}

	[Fact]
	public void L2_TeamsSortingAndLeader()
	{
		using (Play play = Start(10000, "4"))
		{
			// Taking the first listed hero out of the team closes the inventory popup, and the
			// wait is for that close. The next line checks that team slot 2 is left empty.
			Send(play, "![GuiInventory]", "click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character.OnClick_Character",
				"click GuiInventory.OnClick_TeamOut");
			Assert.DoesNotContain("Team/Hero2/", play.Screen);
			Assert.Equal(new[] { "Knight", "Warrior", "Archer", "Mage" }, Names(play.Screen));
			// The Mage joins at slot 2, then is put there again: the lobby keeps one unit per hero.
			foreach (string n in new[] { "#4", "#3" })
				Send(play, "!Select: ", "click GuiMyCharacterList_Character" + n + ".OnClick_Character", "click GuiInventory.OnClick_TeamIn",
					"click GuiMyCharacterList_TeamCharacter#2.OnClick_Character");
			Assert.Equal(new[] { "Knight", "Warrior", "Mage", "Archer" }, Names(play.Screen));
			Assert.Contains("Team/Hero2/Level: Lv1", play.Screen);
			// The dungeon team still has three units after the two joins at slot 2.
			Assert.Equal(3, UnitManager.Instance().GetMyCharacaterList().Count);
			// On the PvP tab with the grade sort, Warrior, the grade-2 hero, comes first.
			play.Do("toggle GuiMyCharacterList/TabPvp on", "toggle GuiMyCharacterList/Sort/Grade on");
			Assert.Equal(new[] { "Warrior", "Knight", "Mage", "Archer" }, Names(play.Screen));
			// A PvP swap leaves the lobby's dungeon team as it is.
			Send(play, "!Select: ", "click GuiMyCharacterList_Character#3.OnClick_Character", "click GuiInventory.OnClick_TeamIn",
				"click GuiMyCharacterList_TeamCharacter#1.OnClick_Character");
			Assert.Equal(new[] { "Mage", "Warrior", "Knight", "Archer" }, Names(play.Screen));
			Assert.Equal(3, UnitManager.Instance().GetMyCharacaterList().Count);
			// Making the second row leader asks for confirmation. The wait ends once the Leader
			// label shows, and the leader read back has unit ID 3.
			Send(play, "Info/Leader: Leader", "click GuiMyCharacterList_Character#2.OnClick_Character", "click GuiInventory.OnClick_Leader",
				"click GuiMsgBox.Click_Ok");
			Assert.Contains("Frame/Character/Info/Leader: Leader", play.Screen);
			Assert.Equal(3, UnitManager.Instance().GetLeaderCharacter().unitID);
		}
	}

	[Fact]
	public void L3_HeroSell()
	{
		using (Play play = Start(10000, "4"))
		{
			// The Mage wears the Short Sword, which goes back to the bag when he is sold.
			Send(play, "SlotCount: 2/30", "click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character#4.OnClick_Character",
				"click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_EquipIn", "click GuiInventory_CharacterEquipment.OnClick_Slot");
			play.Do("click GuiInventory.OnClick_Sell");
			// The Mage sells for 400, so 10000 gold becomes 10400. The hero count falls to 3 and
			// the sword is back in the bag at 3/30.
			Assert.Contains("Frame/Price: 400", play.Screen);
			Send(play, "Gold: 10400", "click GuiCharacterSell.OnClick_Sell");
			Assert.Contains("Gold: 10400", play.Screen);
			Assert.Contains("Count: 3/30", play.Screen);
			Assert.DoesNotContain("Mage", play.Screen);
			play.Do("click GuiMyCharacterList.Close", "click GuiLobbyMenu.OnClick_Inventory", "toggle GuiInventory/Frame/Item/Tab/TabTotal on");
			Assert.Contains("SlotCount: 3/30", play.Screen);
			Assert.Contains("Name: Short Sword", play.Screen);
		}
	}

	[Fact]
	public void L4_InventoryTabsSortEquipAndUnequip()
	{
		using (Play play = Start(10000, items: "202"))
		{
			play.Do("click GuiLobbyMenu.OnClick_Inventory");
			// The account starts with all four items in the bag (the three starting ones and the
			// Chain Mail), and defence reads 10 with nothing worn.
			Assert.Contains("Frame/Character/Info/Def/Value: 10", play.Screen);
			Assert.Single(Regex.Matches(play.Screen, @"GridItemEquipment\(Clone\)/Name"));
			play.Do("toggle GuiInventory/Frame/Item/Tab/TabTotal on", "toggle GuiInventory/Frame/Item/Sort/Grade on");
			// With the total tab and the grade sort, the four items list in this order, so #3
			// below is Leather Armor.
			Assert.Equal(new[] { "Chain Mail", "Copper Ring", "Leather Armor", "Short Sword" },
				Regex.Matches(play.Screen, @"GridItemEquipment\(Clone\)/Name: (.+)").Select(m => m.Groups[1].Value).ToArray());
			Send(play, "Grid1/S5/Level", "click GuiInventory_Equipment#3.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_EquipIn",
				"click GuiInventory_CharacterEquipment#5.OnClick_Slot");
			Assert.Contains("Frame/Character/Grid1/S5/Level: Lv1", play.Screen);
			// Wearing Leather Armor in slot 5 lifts defence from 10 to 15 and empties one bag
			// slot, 4 to 3. Taking it off restores both.
			Assert.Contains("Frame/Character/Info/Def/Value: 15", play.Screen);
			Assert.Contains("SlotCount: 3/30", play.Screen);
			Send(play, "S5/IconEmpty", "click GuiInventory_CharacterEquipment#5.OnClick_Slot", "click GuiInventory_ItemPopup.OnClick_EquipOut");
			Assert.Contains("Frame/Character/Grid1/S5/IconEmpty: Armor", play.Screen);
			Assert.Contains("Frame/Character/Info/Def/Value: 10", play.Screen);
			Assert.Contains("SlotCount: 4/30", play.Screen);
		}
	}

	[Fact]
	public void L5_ItemSell()
	{
		using (Play play = Start(10000))
		{
			// Selling the first listed item, the Short Sword, pays 100, so gold becomes 10100 and
			// the bag falls from 3 to 2.
			play.Do("click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Sell");
			Assert.Contains("Frame/Price: 100", play.Screen);
			Send(play, "Gold: 10100", "click GuiItemSell.OnClick_Sell");
			Assert.Contains("Gold: 10100", play.Screen);
			Assert.Contains("SlotCount: 2/30", play.Screen);
			Assert.DoesNotContain("Short Sword", play.Screen);
		}
	}

	[Fact]
	public void L6_ItemSlotPurchase()
	{
		using (Play play = Start(10000))
		{
			play.Do("click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory.OnClick_ItemSlotAdd");
			// The purchase raises the bag limit from 30 to 35 at a cost of 10 luby, shown as Cash
			// 100 to 90.
			Assert.Contains("Frame/SlotFrame/After/Value: 35", play.Screen);
			Send(play, "Purchase complete.", "click GuiBuyCharacterSlot.OnClick_BuyCharacterSlotSize");
			Assert.Contains("Purchase complete.", play.Screen);
			Assert.Contains("SlotCount: 3/35", play.Screen);
			Assert.Contains("Cash: 90", play.Screen);
		}
	}

	[Fact]
	public void L7_SmithyLevelUpEnchantUpgradeAndMix()
	{
		// Starts with 30000 gold and five extra swords.
		using (Play play = Start(30000, items: "101,101,101:1450,101:1450,101:1450"))
		{
			// The weapon tab lists three level-30 swords, then the level-1 ones.
			Send(play, "Gold: 29500", "click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory_Equipment#4.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_LevelUp",
				"click GuiSmithy_Equipment#4.OnClick_Equipment", "click GuiSmithy_LevelUp.OnClick_LevelUp");
			// Levelling the fourth weapon with another sword costs 500 gold, from 30000 to 29500,
			// and shows Lv 7/30.
			Assert.Contains("FrameLevelUp/Level: Lv 7/30", play.Screen);
			Assert.Contains("Gold: 29500", play.Screen);
			Send(play, "+1/3", "click GuiSmithy.Close", "click GuiInventory_Equipment#4.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Enchant",
				"click GuiSmithy_Equipment#4.OnClick_Equipment", "click GuiSmithy_Enchant.OnClick_Enchant");
			Assert.Contains("FrameEnchant/Level: +1/3", play.Screen);
			// The first weapon in the list, a level-30 sword, is upgraded and becomes a Long
			// Sword.
			Send(play, "[GuiShopResultEquipment]", "click GuiSmithy.Close", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Upgrade",
				"click GuiSmithy_Upgrade.OnClick_Upgrade");
			Assert.Contains("[GuiShopResultEquipment]\n  Frame/Name: Long Sword", play.Screen);
			Send(play, "Gold: 19500", "click GuiShopResultEquipment.OnClick_Ok", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_Mix",
				"click GuiSmithy_Equipment.OnClick_Equipment", "click GuiSmithy_Mix.OnClick_Mix");
			Assert.Contains("[GuiShopResultEquipment]\n  Frame/Name: Long Sword", play.Screen);
			// Upgrade and mix together bring gold from 29500 to 19500, a cost of 10000.
			Assert.Contains("Gold: 19500", play.Screen);
			// Afterwards the weapon group holds exactly three items, two with item ID 102 and one
			// with 101.
			Assert.Equal(new[] { 102, 102, 101 }, ItemManager.Instance().GetItemInfoList().Where(i => i.m_dbItem.Group == eItemGroup.ITEMGROUP_WEAPON)
				.OrderByDescending(i => i.m_itemID).Select(i => i.m_itemID).ToArray());
		}
	}

	[Fact]
	public void L8_HeroEnchantSuccessAndFailureAndHeroMix()
	{
		using (Play play = Start(50000, "1:8700:5,1:8700:5,2,8,1"))
		{
			// Off the team: the two level-30 Knights, then Archer, Archmage and Knight at level 1.
			play.Do("click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character#6.OnClick_Character",
				"click GuiInventory.OnClick_CharacterEnchant", "click GuiSmithyHero_Hero#4.OnClick_Equipment");
			// The chosen material gives a 100% rate; the enchant costs 500, so 50000 becomes
			// 49500.
			Assert.Contains("Success rate 100%", play.Screen);
			Send(play, "[GuiEnchatResultHero]", "click GuiSmithyHero_Enchant.OnClick_Enchant");
			Assert.Contains("Frame/Success: Success", play.Screen);
			Assert.Contains("Frame/Hero/Enchant: +1", play.Screen);
			Assert.Contains("Gold: 49500", play.Screen);
			// A grade-1 material never lifts a grade-6 hero.
			Send(play, "[GuiEnchatResultHero]", "click GuiEnchatResultHero.Close", "click GuiSmithyHero.Close", "click GuiMyCharacterList_Character#7.OnClick_Character",
				"click GuiInventory.OnClick_CharacterEnchant", "click GuiSmithyHero_Hero#3.OnClick_Equipment", "click GuiSmithyHero_Enchant.OnClick_Enchant");
			Assert.Contains("Frame/Fail: Failed", play.Screen);
			// The failed enchant still costs 30000 gold, from 49500 to 19500.
			Assert.Contains("Gold: 19500", play.Screen);
			Send(play, "[GuiMixResultHero]", "click GuiEnchatResultHero.Close", "click GuiSmithyHero.Close", "click GuiMyCharacterList_Character#4.OnClick_Character",
				"click GuiInventory.OnClick_CharacterMix", "click GuiSmithyHero_Hero.OnClick_Equipment", "click GuiSmithyHero_Mix.OnClick_Mix");
			// The mix yields either Warrior or Mage and costs 10000, from 19500 to 9500.
			Assert.Matches(@"\[GuiMixResultHero\]\n  Frame/Name: (Warrior|Mage)", play.Screen);
			Assert.Contains("Gold: 9500", play.Screen);
			// Three starting heroes plus five extra make eight, and after the two enchants and the
			// mix five remain.
			Assert.Equal(5, UnitManager.Instance().GetMyAllCharacaterInfoList().Count);
		}
	}

	[Fact]
	public void L10_CollectionListsTheTableItemsOfEachTab()
	{
		using (Play play = Start(10000))
		{
			play.Do("click GuiLobbyMenu.OnClick_AllList", "toggle GuiAllCharacterList/Frame/Tab/TabArmor on");
			// The armor tab counts three of three.
			Assert.Contains("FrameItem/ItemCount/Count: 3/3", play.Screen);
			// The icons on the armor tab must match, in order, the Icon of every armor row in the
			// item table.
			Assert.Equal(TableMgr.Instance().m_tableItem.m_list.Where(r => r.Group == eItemGroup.ITEMGROUP_ARMOR).Select(r => r.Icon),
				SingletonUi<GuiAllCharacterList>.Instance.GetComponentsInChildren<GuiAllCharacterList_Character>().Select(c => c.transform.Find("Icon").GetComponent<UITexture>().mainTexture.name));
		}
	}

	[Fact]
	public void RefusalsShowTheirMessages()
	{
		// This account has no gold, only 5 luby and one extra sword, so each paid action below is
		// refused.
		using (Play play = Start(0, items: "101", luby: 5))
		{
			play.Do("click GuiLobbyMenu.OnClick_MyCharacterList", "click GuiMyCharacterList_Character.OnClick_Character", "click GuiInventory.OnClick_Sell");
			// The first listed hero is in a team, so selling it is refused.
			Assert.Contains("Msg: A hero in a team cannot be sold.", play.Screen);
			play.Do("click GuiMsgBox.Click_Ok", "click GuiInventory_Equipment.OnClick_Equipment", "click GuiInventory_ItemPopup.OnClick_LevelUp",
				"click GuiSmithy_Equipment.OnClick_Equipment", "click GuiSmithy_LevelUp.OnClick_LevelUp");
			Assert.Contains("Msg: Not enough gold.", play.Screen);
			Send(play, "Not enough luby.", "click GuiMsgBox.Click_Ok", "click GuiSmithy.Close", "click GuiInventory.OnClick_ItemSlotAdd",
				"click GuiBuyCharacterSlot.OnClick_BuyCharacterSlotSize");
			Assert.Contains("Msg: Not enough luby.", play.Screen);
			// The refused purchase leaves the bag at 4/30, the three starting items plus the extra
			// sword.
			Assert.Contains("SlotCount: 4/30", play.Screen);
		}
	}
}
