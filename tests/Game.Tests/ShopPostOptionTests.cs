/*
 * Drives the lobby's shop, post box, options, coupon and display-only panels through Play command
 * scripts, checking the rendered screen text and the singletons behind it. Tab builds the toggle
 * command for a panel's tab, and Do splits a newline-separated script into single commands for
 * play.Do. Each test starts from a fresh login; the options test alone runs two sessions on one
 * temporary data folder to see what is saved between runs.
 */
using System;
using System.IO;
using Xunit;

// Lobby jobs L9 (shop), L12 (post), L15 (options and coupon), L17 (panels that only show).
public class ShopPostOptionTests
{
	/// <summary>
	/// Confirms the open message box; purchases ask first and act only after this click.
	/// </summary>
	const string Ok = "click GuiMsgBox.Click_Ok";

	static string Tab(string panel, string tab)
	{
		// For example, Tab("GuiShop", "TabHero") gives "toggle GuiShop/Frame/Tab/TabHero on".
		return "toggle " + panel + "/Frame/Tab/" + tab + " on";
	}

	static string Do(Play play, string lines)
	{
		// Lets a script be written as one string with a newline between commands.
		return play.Do(lines.Split('\n'));
	}

	[Fact]
	public void ShopBuysHeroesEquipmentAndTicketsWithGoldLubyAndHearts()
	{
		using (Play play = new Play())
		{
			play.Login();
			// Counted before buying so the two summons can be checked as a difference.
			int heroes = UnitManager.Instance().GetMyAllCharacaterInfoList().Count;
			Do(play, "click GuiLobbyMenu.OnClick_Shop\n" + Tab("GuiShop", "TabHero"));
			Assert.Contains("Buy Hero Summon?", play.Do("click GuiShop_Product.OnClick_Buy"));
			string screen = play.Do(Ok, "until GuiShopResultCharacter", "wait 0.5");
			// A summon costs 5000 gold and the result panel offers re-buy at that price; the
			// second buy spends the rest and a third is refused for lack of gold.
			Assert.Contains("Gold: 5000", screen);
			Assert.Contains("Frame/ReBuy/Price: 5000", screen);
			Assert.Contains("Gold: 0", play.Do("click GuiShopResultCharacter.OnClick_ReBuy", Ok, "wait 1"));
			Assert.Equal(heroes + 2, UnitManager.Instance().GetMyAllCharacaterInfoList().Count);
			Assert.Contains("Not enough gold.", play.Do("click GuiShopResultCharacter.OnClick_ReBuy"));

			Do(play, Ok + "\nclick GuiShopResultCharacter.OnClick_Ok\n" + Tab("GuiShop", "TabEquipment"));
			// #3 picks the third product on the equipment tab; paying for it leaves 70 cash.
			screen = play.Do("click GuiShop_Product#3.OnClick_Buy", Ok, "until GuiShopResultEquipment", "wait 0.5");
			Assert.Contains("Cash: 70", screen);
			Assert.Contains("[GuiShopResultEquipment]\n  Frame/Name: ", screen);

			Do(play, "click GuiShopResultEquipment.OnClick_Ok\n" + Tab("GuiShop", "TabDungeonTicket"));
			screen = play.Do("click GuiShop_Product#2.OnClick_Buy", Ok, "wait 1");
			Assert.Contains("5 Tickets purchased.", screen);
			Assert.Contains("Heart: 0", screen);
			// Bought tickets take the count past the cap of 20, and with hearts at 0 another buy
			// is refused.
			Assert.Contains("Ticket: 25/20", screen);
			Assert.Contains("Not enough hearts.", play.Do(Ok, "click GuiShop_Product#2.OnClick_Buy"));
		}
	}

	[Fact]
	public void CashProductStaysUnpaidUnlessTheStorePaysAndTheAdGivesAFreeTicket()
	{
		using (Play play = new Play("Android"))
		{
			play.Login();
			// On Android the shop's first product is the ad's free ticket: it adds one ticket past
			// the cap and starts a wait before the next one.
			string screen = play.Do("click GuiLobbyMenu.OnClick_Shop", "click GuiShop_Product.OnClick_Buy", "wait 1");
			Assert.Contains("Free Ticket purchased.", screen);
			Assert.Contains("Ticket: 21/20", screen);
			Assert.Contains("Next free ticket in ", play.Do(Ok));
			Assert.Contains("The free ticket is not ready yet.", play.Do("click GuiShop_Product.OnClick_Buy"));

			Do(play, Ok + "\n" + Tab("GuiShop", "TabLuby"));
			// Without a payment from the store plugin the luby buy leaves cash at 100, shows no
			// message and leaves billing off.
			screen = play.Do("click GuiShop_Product.OnClick_Buy", Ok, "wait 1");
			Assert.Contains("Cash: 100", screen);
			Assert.DoesNotContain("GuiMsgBox", screen);
			Assert.False(PluginManager.Instance().isBilling());

			// Makes the store plugin pay the next purchase, so 60 luby arrive and cash reaches
			// 160.
			StorePlugin.PayNext = true;
			screen = play.Do("click GuiShop_Product.OnClick_Buy", Ok, "until GuiMsgBox", "wait 0.5");
			Assert.Contains("60 Luby purchased.", screen);
			Assert.Contains("Cash: 160", screen);
		}
	}

	[Fact]
	public void ReceivingAHeartPostRemovesItAndAddsTwoHearts()
	{
		using (Play play = new Play())
		{
			play.Login();
			string screen = play.Do("click GuiLobbyMenu.OnButton_Post");
			// The post reads one heart, yet receiving it adds two, and the post leaves both the
			// screen and m_postList.
			Assert.Contains("GridItemProduct(Clone)/Desc: Heart x1", screen);
			screen = play.Do("click GuiLobbyPost_Product.OnClick_Recv", "wait 1");
			Assert.Contains("Heart: 12", screen);
			Assert.DoesNotContain("GridItemProduct", screen);
			Assert.Empty(UserInfoManager.Instance().m_postList);
		}
	}

	[Fact]
	public void OptionsKeepTheSoundAndVibrationTogglesAcrossRunsAndLogOutToTheTitle()
	{
		// A unique folder, so the options read by the second session can only come from the first.
		string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		using (Play play = new Play(data: data))
		{
			play.Login();
			string screen = play.Do("click GuiLobbyTopBar.OnClick_Option");
			Assert.Contains("Version: Version: 1.0.0", screen);
			Assert.Contains("Bgm/On: [x]", screen);
			foreach (string kind in new[] { "Bgm", "Sfx", "Vibration" })
				play.Do("toggle GuiLobbyOption/" + kind + "/Off on");
			// IsBgmMute reports the muted state as 1.
			Assert.Equal(1, SoundManager.Instance().IsBgmMute());
		}
		// A second session on the same data folder must load all three toggles as off.
		using (Play play = new Play(data: data))
		{
			play.Login();
			string screen = play.Do("click GuiLobbyTopBar.OnClick_Option");
			foreach (string kind in new[] { "Bgm", "Sfx", "Vibration" })
				Assert.Contains(kind + "/On: [ ]\n  " + kind + "/Off: [x]", screen);
			Assert.False(UserInfoManager.Instance().m_optionVibration);
			Assert.Contains("Log out?", play.Do("click GuiLobbyOption.OnClick_Logout"));
			screen = play.Do(Ok, "until GuiTitle", "wait 1");
			// Logging out ends on the title stage with no lobby panel left on screen.
			Assert.IsType<StageTitle>(StageManager.Instance().CurrentStage);
			Assert.DoesNotContain("GuiLobby", screen);
		}
	}

	[Fact]
	public void CouponRefusesEmptyInvalidUnknownAndUsedCodesAndGrantsAValidOnce()
	{
		using (Play play = new Play())
		{
			play.Login();
			play.Do("click GuiLobbyTopBar.OnClick_Option", "click GuiLobbyOption.OnButton_Coupon");
			// Types a code, submits it and waits for the server's reply.
			Func<string, string> enter = code => play.Do("input GuiCoupon/Frame/Input " + code, "click GuiCoupon.OnButton_Ok", "wait 1");
			Assert.Contains("Please enter a coupon code.", play.Do("click GuiCoupon.OnButton_Ok"));
			// A malformed code is refused in the same step, with no wait.
			Assert.Contains("This coupon does not exist.", play.Do(Ok, "input GuiCoupon/Frame/Input AB-12", "click GuiCoupon.OnButton_Ok"));
			// A well-formed but unknown code goes through the wait and is refused.
			Assert.Contains("This coupon does not exist.", enter("NOPE1"));
			play.Do(Ok);
			string screen = enter("gold10k");
			Assert.Contains("Coupon accepted.", screen);
			Assert.Contains("Gold: 20000", screen);
			play.Do(Ok);
			// The upper-case form of the used code counts as the same coupon and grants no more
			// gold.
			screen = enter("GOLD10K");
			Assert.Contains("This coupon has already been used.", screen);
			Assert.Contains("Gold: 20000", screen);
		}
	}

	[Fact]
	public void PanelsThatOnlyShowOpenAndCloseFromTheirButtons()
	{
		using (Play play = new Play())
		{
			play.Login();
			// Each panel is opened from its button and closed before the next one; the final
			// screen must list none of them and still show the lobby menu.
			Assert.Contains("TabAchievement: [x]", Do(play, "click GuiLobbyMenu.OnClick_Quest\n" + Tab("GuiLobbyQuest", "TabAchievement")));
			Assert.Contains("GridItem(Clone)/Day: 28", play.Do("click GuiLobbyQuest.Close", "click GuiLobbyMenuEvent.OnClick_Attendance"));
			Assert.Contains("[GuiShopPackage]", play.Do("click GuiLobbyAttendance.Close", "click GuiLobbyMenuEvent.OnClick_Package"));
			Assert.Contains("[GuiLobbyDayDungeon]", play.Do("click GuiShopPackage.Close", "click GuiLobbyMenu.OnClick_Battle", "click GuiLobbyBattleList.OnClick_DayDungeon"));
			string screen = play.Do("click GuiLobbyDayDungeon.Close", "click GuiLobbyBattleList.Close");
			foreach (string panel in new[] { "Quest", "Attendance", "ShopPackage", "DayDungeon", "BattleList" })
				Assert.DoesNotContain(panel + "]", screen);
			Assert.Contains("[GuiLobbyMenu]", screen);
		}
	}
}
