/*
 * Drives the dungeon flow through typed shell commands: the zone list, the info panel, the start
 * checks on team and tickets, the wave battle with its pause menu, and the result screen with
 * replay and quit. Start is the shared entry path for the battle tests. It logs in, opens zone 1
 * of the first area with the auto toggle set as asked, and returns the screen once the wave panel
 * shows. Each test checks both the printed screen text and the UserInfoManager, StageManager and
 * UnitManager singletons, which is why the assembly runs tests one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Dungeons (L14), the dungeon battle (G1) and its result (G2), typed as on the host.
public class DungeonBattleTests
{
	/// <summary>
	/// Callers append the map number, so Map + "1" clicks the Frame/World/MapList/Map1 button.
	/// </summary>
	const string Map = "click GuiDungeonList.OnClick_Map Frame/World/MapList/Map";

	/// <summary>
	/// Every test reuses the id "dungeon3", but each Play boots on a fresh data folder, so the
	/// login always meets a new record with only zone 1-1 open.
	/// </summary>
	static string Start(Play play, bool auto = false)
	{
		play.Login("dungeon3", "pw1");
		// The toggle is set before OnButton_AutoStart is clicked. The first test shows that this
		// pair leaves GetAutoStartDungeon true when the toggle is on.
		play.Do("click GuiLobbyMenu.OnClick_Dungeon", "wait 0.3", Map + "1", "toggle GuiDungeonInfo/Frame/Auto " + (auto ? "on" : "off"), "click GuiDungeonInfo.OnButton_AutoStart");
		return play.Do("click GuiDungeonInfo.OnClick_Ready", "until GuiGameWave");
	}

	[Fact]
	public void TheDungeonListPagesWorldsUnlocksFromTheRecordAndStartsAZone()
	{
		using (Play play = new Play())
		{
			play.Login("dungeon1", "pw1");
			string s = play.Do("click GuiLobbyMenu.OnClick_Dungeon", "wait 0.3");
			Assert.Contains("Map1/Name: 1-1", s);
			Assert.DoesNotContain("Map1/Disable", s);
			Assert.Contains("Map2/Disable: locked", s);
			s = play.Do("click GuiDungeonList.OnClick_WorldNext");
			Assert.Contains("WorldName/Label: Area 2", s);
			Assert.Contains("Map1/Disable: locked", s);
			// The test steps back to area 1 before clicking Map2, which a new record keeps locked,
			// so the click brings up the refusal box instead of the info panel.
			s = play.Do("click GuiDungeonList.OnClick_WorldBack", Map + "2");
			Assert.Contains("Clear the previous zone first.", s);
			// The refusal box is closed first, so the following clicks reach the map list and the
			// info panel behind it.
			s = play.Do("click GuiMsgBox.Click_Ok", Map + "1", "toggle GuiDungeonInfo/Frame/Auto on", "click GuiDungeonInfo.OnButton_AutoStart");
			Assert.Contains("Title/Label: Area 1 - 1", s);
			Assert.Contains("Frame/Gold: Gold: 100", s);
			Assert.Contains("GridItemCharacter(Clone)/Level: Lv1", s);
			Assert.True(UserInfoManager.Instance().GetAutoStartDungeon());
			s = play.Do("click GuiDungeonInfo.OnClick_Ready", "until GuiGameWave");
			Assert.Contains("Frame/Name: Area 1-1", s);
			// A start from a full count spends exactly one ticket, leaving DUNGEON_TICKET_MAX - 1.
			Assert.Equal(Common.DUNGEON_TICKET_MAX - 1, UserInfoManager.Instance().m_dungeonTicket);
		}
	}

	[Fact]
	public void AStartWithoutATeamOrATicketIsRefused()
	{
		using (Play play = new Play())
		{
			// StartTickets is set before Login so the new account begins with no tickets, and
			// Ready is refused before any team check.
			play.Server.StartTickets = 0;
			play.Login("dungeon2", "pw1");
			string s = play.Do("click GuiLobbyMenu.OnClick_Dungeon", "wait 0.3", Map + "1", "click GuiDungeonInfo.OnClick_Ready", "wait 0.5");
			Assert.Contains("Not enough tickets.", s);
			// Closes the refusal, the info panel and the list to get back to the lobby, where the
			// hero list with its team slots can be opened.
			play.Do("click GuiMsgBox.Click_Ok", "click GuiDungeonInfo.Close", "click GuiDungeonList.OnButton_Back", "click GuiLobbyMenu.OnClick_MyCharacterList", "wait 0.3");
			for (int i = 1; i <= 3; i++)
				play.Do("click GuiMyCharacterList_TeamCharacter#" + i + ".OnClick_Character", "click GuiInventory.OnClick_TeamOut", "wait 0.3");
			s = play.Do("click GuiMyCharacterList.Close", "click GuiLobbyMenu.OnClick_Dungeon", "wait 0.3", Map + "1", "click GuiDungeonInfo.OnClick_Ready");
			Assert.Contains("Put at least one hero in the team.", s);
			// Neither refusal leaves the lobby stage.
			Assert.Equal(eStage.Lobby, StageManager.Instance().CurrentStageID);
		}
	}

	[Fact]
	public void TheBattleFightsWavesOnItsOwnWithAttackPauseContinueAndQuit()
	{
		using (Play play = new Play())
		{
			string s = Start(play);
			Assert.Contains("Frame/Value: 1 / 3", s);
			Assert.Contains("Frame/TimeValue: 00:00", s);
			// The leader is the unit whose info has a nonzero leader field.
			UnitCharacter leader = UnitManager.Instance().GetMyCharacaterList().Find(h => h.GetUnitInfo().leader != 0);
			// Polls at most 100 frames of 0.05 s (5 s) until the leader stands idle with a target,
			// so the Attack click finds a leader ready to act and the state check after it is
			// meaningful.
			for (int i = 0; i < 100 && (leader.State != Unit.eState.Idle || leader.TargetMonster == null); i++)
				play.Do("wait 0.05");
			play.Do("click GuiGameAction.OnClick_Attack");
			Assert.Equal(Unit.eState.Attack, leader.State);

			s = play.Do("click GuiGamePause.OnClick_GamePause", "wait 1");
			Assert.Contains("[GuiGamePauseMenu]", s);
			// The TimeValue line is kept from the paused screen. The next check finds the same
			// line a second later, which shows the clock does not run while paused.
			string time = s.Split('\n').First(l => l.Contains("TimeValue"));
			Assert.Contains(time, play.Do("wait 1"));
			play.Do("click GuiGamePauseMenu.OnClick_Continue");
			// Allows up to 30 one-second waits for the first wave to be cleared and the counter to
			// read 2 / 3.
			for (int i = 0; i < 30 && !play.Screen.Contains("2 / 3"); i++)
				play.Do("wait 1");
			Assert.Contains("Frame/Value: 2 / 3", play.Screen);
			// Once the first wave is down, the gold panel no longer reads 0, at least one damage
			// number has text, and at least one own HP bar is below full.
			Assert.DoesNotContain("GuiGameGold]\n  Frame/Value: 0\n", play.Screen);
			Assert.Contains(DamageNumberManager.Instance().GetComponentsInChildren<GuiDamageNumber>(true), d => d.GetComponent<UILabel>().text.Length > 0);
			Assert.Contains(Object.FindObjectsOfType<GuiGameUnitBar>(), b => b.transform.Find("HpMine").GetComponent<UISlider>().value < 1f);

			s = play.Do("click GuiGamePause.OnClick_GamePause", "click GuiGamePauseMenu.OnClick_Quit", "until GuiDungeonList");
			Assert.Equal(eStage.Lobby, StageManager.Instance().CurrentStageID);
			// Quitting from the pause menu must restore Time.timeScale to 1, or the lobby would
			// keep the paused time scale.
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void AWonBattleIsSentAndShownThenReplayStartsAgainAndQuitReturnsToTheDungeonMenu()
	{
		using (Play play = new Play())
		{
			Start(play, true);
			// The bag size is taken before the battle because a drop is not certain. The check
			// below only requires that an item row shows exactly when the bag grew.
			int items = ItemManager.Instance().GetItemInfoList().Count;
			string s = play.Do("wait 20", "until GuiGameResult", "wait 2");
			Assert.Contains("Success/Title: Success", s);
			Assert.Contains("Success/StarGroup/Star1: *", s);
			Assert.Contains("Gold: 100", s);
			Assert.Equal(3, s.Split('\n').Count(l => l.Contains("GridUnit(Clone)/Level: Lv")));
			// Each hero shows the one star of its grade: Knight and Archer 1, Warrior 2.
			Assert.Equal(new[] { "Star1", "Star1", "Star2" }, Object.FindObjectsOfType<GuiGameResult_GridUnit>()
				.SelectMany(u => u.transform.Find("StarGroup").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)).OrderBy(n => n));
			Assert.Equal(ItemManager.Instance().GetItemInfoList().Count > items, s.Contains("GridItem(Clone)/Name:"));
			Assert.Equal(50, UserInfoManager.Instance().m_userExp);
			// The reward of 100 gold on top of the new account's 10000 gives 10100.
			Assert.Equal(10100, UserInfoManager.Instance().m_gold);

			s = play.Do("click GuiGameResult.OnClick_RePlay", "until GuiGameWave");
			Assert.Contains("Frame/Value: 1 / 3", s);
			// The replay spends a second ticket, so the count is now DUNGEON_TICKET_MAX - 2.
			Assert.Equal(Common.DUNGEON_TICKET_MAX - 2, UserInfoManager.Instance().m_dungeonTicket);
			s = play.Do("wait 20", "until GuiGameResult", "click GuiGameResult.OnClick_Quit", "until GuiDungeonList");
			// After the won runs the list shows a star on zone 1 and zone 2 is no longer locked.
			Assert.Contains("Map1/Active/Star1: *", s);
			Assert.DoesNotContain("Map2/Disable", s);
		}
	}
}
