/*
 * Checks rules that the scripted jobs depend on, at two levels: direct calls into packet, timer,
 * camera, table and stat code, and Play sessions that drive the lobby through text commands and
 * read the rendered screen back as a string. Game state lives in singletons such as
 * UserInfoManager, TimeManager and UnitManager, so tests that change them reset or destroy them
 * before and after. Between scripted steps several tests write straight into UserInfoManager
 * fields, such as slot sizes and dungeon records, to set up a case that the next command then
 * reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Rules the jobs rest on that no job test asserts.
public class RulesTests
{
	[Fact]
	public void PacketFieldsOfEveryWidthAndUtf8StringsPopBackInOrder()
	{
		// Pushes one field of each width, then expects them to pop back in the same order with
		// their types and signs intact.
		NetPacket p = new NetPacket((short)Protocol.eGame.GAME_LOGIN_ACK);
		p.Push((sbyte)-3); p.Push((short)-2); p.Push(ushort.MaxValue); p.Push(-1L); p.Push(ulong.MaxValue);
		p.Push(1.5f); p.Push(-0.25); p.Push("용사"); p.Push(string.Empty); p.Push(42);
		// Body size is the sum of the fixed widths, and each string adds a 2-byte length before
		// its UTF-8 bytes: the two-character Korean name costs 2 + 6 and the empty string just 2.
		Assert.Equal(1 + 2 + 2 + 8 + 8 + 4 + 8 + (2 + 6) + 2 + 4, p.GetBodySize());

		sbyte a = 0; short b = 0; ushort c = 0; long d = 0; ulong e = 0; float f = 0; double g = 0; string h = null, i = null; int j = 0;
		p.Pop(ref a); p.Pop(ref b); p.Pop(ref c); p.Pop(ref d); p.Pop(ref e); p.Pop(ref f); p.Pop(ref g); p.Pop(ref h); p.Pop(ref i); p.Pop(ref j);
		Assert.Equal(((sbyte)-3, (short)-2, ushort.MaxValue, -1L, ulong.MaxValue, 1.5f, -0.25, "용사", string.Empty, 42), (a, b, c, d, e, f, g, h, i, j));
	}

	[Fact]
	public void AWebRequestLeadsWithTheMd5OfItsJsonAndTheXorTextDecodesBack()
	{
		WebPacket sent = new WebPacket("WEB_SERVERCHECK_REQ");
		sent.Push("msg", "a\"b");
		sent.Serialize();
		string json = sent.GetData();
		sent.Encode("key");
		// Encode puts the 32-character hex MD5 of the serialized JSON in front of the encoded
		// text, which is why the receiver drops those 32 characters before decoding.
		Assert.Equal(Util.Instance().MD5Sum(json), sent.GetData().Substring(0, 32));

		WebPacket recv = new WebPacket();
		recv.SetData(sent.GetData().Substring(32));
		recv.Decode("key");
		recv.Deserialize();
		// The escaped quote in the value must survive Serialize, Encode, Decode and Deserialize
		// unchanged, and a key that was never pushed reads as absent.
		Assert.Equal(json, recv.GetData());
		Assert.Equal("a\"b", recv.GetString("msg"));
		Assert.False(recv.haveKey("enable"));
	}

	[Fact]
	public void TicketsRegenOncePerCoolTimePassedAndARunningCountdownIsKept()
	{
		EngineHost.Reset();
		UserInfoManager.Instance().Destroy();
		UserInfoManager.Instance().m_dungeonTicket = 10;
		TimeManager time = TimeManager.Instance();
		time.SetDungeonTicket(0, 100);
		time.SetDungeonTicket(0, 500);
		// The second call, made while the first countdown is running, leaves that 100 s countdown
		// in place instead of starting a new one.
		Assert.Equal(100, time.GetDungeonTicketRemainTime());
		// A frame after a 1350 s pause: the first ticket after 100 s, two more after 600 s each, 550 s to the next.
		Timer timer = (Timer)typeof(TimeManager).GetField("m_dungeonTicketTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(time);
		// The timers are private, so they are reached by reflection; moving their stamp back makes
		// the next Step count that many seconds as passed without waiting.
		timer.m_timeStamp = -1350;
		EngineHost.Step();
		// The starting 10 plus three regenerated tickets gives 13.
		Assert.Equal(13, UserInfoManager.Instance().m_dungeonTicket);
		Assert.Equal(550, time.GetDungeonTicketRemainTime());
		// The shop's ad countdown runs down too, and a new target is taken once it is out.
		time.SetShopAds(0, 100);
		timer = (Timer)typeof(TimeManager).GetField("m_shopAdsTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(time);
		// 40 s gone from a 100 s target leaves 60.
		timer.m_timeStamp -= 40;
		EngineHost.Step();
		Assert.Equal(60, time.GetShopAdsRemainTime());
		timer.m_timeStamp -= 100;
		EngineHost.Step();
		// The countdown ran out during the last Step, so this call's 30 s target is taken, unlike
		// the running ticket countdown above.
		time.SetShopAds(0, 30);
		Assert.Equal(30, time.GetShopAdsRemainTime());
		// Resets again so the moved timers and the ticket count don't reach later tests.
		EngineHost.Reset();
		UserInfoManager.Instance().Destroy();
	}

	[Fact]
	public void ACameraShakeReplacedOrStoppedLeavesTheCameraWhereItWas()
	{
		EngineHost.Reset();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Vector3 rest = new Vector3(1, 2, -10);
		cam.transform.position = rest;
		// Whether the shake is replaced by a new one mid-shake or cut short by Stop, the position
		// afterwards must equal the one set before the first shake.
		CamManager.Instance().PlayCamFx(1);
		EngineHost.Run(0.1f);
		CamManager.Instance().PlayCamFx(1);
		EngineHost.Run(0.5f);
		Assert.Equal(rest, cam.transform.position);
		CamManager.Instance().PlayCamFx(1);
		EngineHost.Run(0.1f);
		CamManager.Instance().Stop();
		Assert.Equal(rest, cam.transform.position);
		EngineHost.Reset();
	}

	[Fact]
	public void RemainingTimeTextsShowTheirUnits()
	{
		TimeManager time = TimeManager.Instance();
		// Below an hour the long form is minutes:seconds, above it hours:minutes:seconds: 550 s
		// gives 9:10 and 7520 s gives 2:05:20.
		Assert.Equal(("9:10", "2:05:20"), (time.GetTimeString(550), time.GetTimeString(7520)));
		// The short form gives an empty string for 0 and leaves out a zero lower part while
		// keeping the space after the larger unit, as 60 and 3600 show.
		Assert.Equal(new[] { "", "59초", "1분 1초", "1분 ", "1시간 1분 ", "1시간 ", "1일 1시간 ", "1일 " },
			new[] { 0, 59, 61, 60, 3660, 3600, 90000, 86400 }.Select(time.GetShortKoreanTimeString));
		// The very short form shows a single unit for each value.
		Assert.Equal(new[] { "29초", "2분", "1시간", "1일" }, new[] { 29, 90, 5400, 84700 }.Select(time.GetVeryShortKoreanTimeString));
	}

	[Fact]
	public void HeroStatsGrowWithLevelAndEnchantAndOnlyMyHeroesAddTheirItemsLevel()
	{
		UnitManager units = UnitManager.Instance();
		ItemManager.Instance().Clear();
		try
		{
			// Item slot 7 holds a level-30 item from table row 201, and the hero's third item
			// entry points at that slot.
			ItemManager.Instance().AddItemInfo(new ItemInfo { m_itemSlot = 7, m_level = 30, m_dbItem = TableMgr.Instance().m_tableItem.FindItem(201) });
			PlayerInfo archer = new PlayerInfo { unitID = 2, level = 30, enchant = 5 };
			archer.m_itemList[2] = 7;
			// Archer 350/45/5 at 1 + (29 x 1.5 + 5 x 9) % = 1.885; a level-30 Leather Armor adds 5 x 2.45.
			units.RefreshStat(archer);
			// With the factor 1.885, hp 350 gives 659.75 and atk 45 gives 84.825, which show as
			// 660 and 85; the item adds nothing yet because the hero is not registered as mine.
			Assert.Equal((660, 85, 9, 15), (archer.hp, archer.atk, archer.def, archer.criRate));
			units.AddMyCharacterInfo(archer);
			// After registration the item's defense is included: def rises from 9 to 21 while atk
			// stays 85.
			Assert.Equal((85, 21), (archer.atk, archer.def));
		}
		finally
		{
			// Clears both singletons even when an assertion fails, so the added hero and item
			// don't leak into other tests.
			units.Destroy();
			ItemManager.Instance().Clear();
		}
	}

	[Fact]
	public void AHeroAtTheTopLevelHasAFullExpBar()
	{
		TableCharacterLevel table = TableMgr.Instance().m_tableCharacterLevel;
		// At 9000 exp a grade-1 hero is at level 30 and the bar ratio is exactly 1, not a fraction
		// of a further level.
		Assert.Equal((30, 1f), (table.GetExp2Level(9000, 1), table.GetRatioExp(9000, 1)));
	}

	[Fact]
	public void FullSlotsRefuseABuyOrUnequipAndEquippedItemsTakeNoSlot()
	{
		using (Play play = new Play())
		{
			play.Login();
			UserInfoManager user = UserInfoManager.Instance();
			// Set after login so the shop's next check sees every hero slot in use.
			user.m_characterSlotSize = 3;
			play.Do("click GuiLobbyMenu.OnClick_Shop", "toggle GuiShop/Frame/Tab/TabHero on");
			Assert.Contains("Msg: Your hero slots are full.", play.Do("click GuiShop_Product.OnClick_Buy"));
			play.Do("click GuiMsgBox.Click_Ok", "click GuiShop.Close", "click GuiLobbyMenu.OnClick_Inventory", "click GuiInventory_Equipment.OnClick_Equipment",
				"click GuiInventory_ItemPopup.OnClick_EquipIn", "click GuiInventory_CharacterEquipment.OnClick_Slot");
			// Waits until the equipped item shows in the hero's first slot.
			play.Until(() => play.Screen.Contains("S1/Level"));
			// Two of the three items are in the bag: two slots are full, three are not.
			user.m_equipmentSlotSize = 2;
			// Unequipping needs a free bag slot: with room for 2 and two items already in the bag,
			// the third can't come out.
			Assert.Contains("Msg: Not enough equipment slots.", play.Do("click GuiInventory_CharacterEquipment.OnClick_Slot", "click GuiInventory_ItemPopup.OnClick_EquipOut"));
			user.m_equipmentSlotSize = 3;
			play.Do("click GuiMsgBox.Click_Ok", "click GuiInventory_ItemPopup.OnClick_EquipOut");
			play.Until(() => play.Screen.Contains("S1/IconEmpty"));
			// With the third item back in the bag the count reads 3/3, so the shop then refuses an
			// equipment buy.
			Assert.Contains("SlotCount: 3/3", play.Screen);
			play.Do("click GuiInventory.Close", "click GuiLobbyMenu.OnClick_Shop", "toggle GuiShop/Frame/Tab/TabEquipment on");
			Assert.Contains("Msg: Your equipment slots are full.", play.Do("click GuiShop_Product.OnClick_Buy"));
			// The result panel's buy-again counts the bag's items of every kind.
			user.m_equipmentSlotSize = 4;
			// With 4 slots one buy goes through and fills the bag again, so the result panel's
			// re-buy is refused.
			play.Do("click GuiMsgBox.Click_Ok", "click GuiShop_Product.OnClick_Buy", "click GuiMsgBox.Click_Ok", "until GuiShopResultEquipment", "wait 0.5");
			Assert.Contains("Msg: Your equipment slots are full.", play.Do("click GuiShopResultEquipment.OnClick_ReBuy"));
		}
	}

	[Fact]
	public void TheZoneAfterTheLastClearedOneOfTheLastWorldOpensAndTheTenthOpensTheNextWorld()
	{
		using (Play play = new Play())
		{
			play.Login();
			List<UserRecordDungeonInfo> records = UserInfoManager.Instance().m_recordDungeonList;
			// Marks zones 1 to 10 of world 1 as cleared before the dungeon list is opened.
			for (short zone = 1; zone <= 10; zone++)
				records.Add(new UserRecordDungeonInfo { m_worldID = 1, m_zoneID = zone });
			string s = play.Do("click GuiLobbyMenu.OnClick_Dungeon", "wait 0.3", "click GuiDungeonList.OnClick_WorldNext");
			Assert.Contains("WorldName/Label: Area 2", s);
			Assert.DoesNotContain("Map1/Disable", s);
			Assert.Contains("Map2/Disable: locked", s);
			records.Add(new UserRecordDungeonInfo { m_worldID = 2, m_zoneID = 2 });
			// Going back and forward again rebuilds the world page from the updated records.
			s = play.Do("click GuiDungeonList.OnClick_WorldBack", "click GuiDungeonList.OnClick_WorldNext");
			// With zone 2 of world 2 cleared, zone 3 opens and zone 4 stays locked.
			Assert.DoesNotContain("Map3/Disable", s);
			Assert.Contains("Map4/Disable: locked", s);
		}
	}

	[Fact]
	public void AWrongPasswordIsRefusedAndTheRightOneThenLogsIn()
	{
		using (Play play = new Play())
		{
			// Registers the account with pw1 and logs in, so the later attempt with pw2 meets an
			// existing ID.
			play.Login("refused", "pw1");
			play.Do("click GuiLobbyTopBar.OnClick_Option", "click GuiLobbyOption.OnClick_Logout", "click GuiMsgBox.Click_Ok", "until GuiTitle", "wait 1",
				"input GuiTitle/Start/Local/PW pw2", "click GuiTitle.OnClick_Login", "wait 0.5");
			// The wrong password ends with the connection dropped and the stage still at Title.
			play.Until(() => !NetGameServer.Instance().IsConnect());
			Assert.Equal(eStage.Title, StageManager.Instance().CurrentStageID);
			Assert.False(NetGameServer.Instance().IsConnect());
			Assert.Contains("Name: refused", play.Do("input GuiTitle/Start/Local/PW pw1", "click GuiTitle.OnClick_Login", "until GuiLobbyMenu", "wait 0.5"));
		}
	}

	[Fact]
	public void AStoreReceiptTheServerRefusesGrantsNothing()
	{
		using (Play play = new Play("Android"))
		{
			play.Login();
			// Sends a receipt straight to the verify request without the store; the server's
			// refusal must show an error and leave cash at 100.
			WebServer.Instance().WEB_VERITY_GOOGLE_REQ("{\"orderId\":\"forged\",\"productId\":\"luby_60\",\"purchaseState\":1}");
			string s = play.Do("until GuiMsgBox", "wait 0.5");
			Assert.Contains("Msg: Buying the wrong information", s);
			Assert.Contains("Cash: 100", s);
		}
	}
}
