/*
 * Drives the arena screens in a Play session. Each test logs in as its own user and issues click,
 * toggle, wait and until commands through Do. It then checks the returned screen text along with
 * the state of the singleton managers. The first test walks ranking, visiting, tab toggles, team
 * changes and a match start. The second sets one start ticket to reach the shortage message, and
 * the third plays a match to its result and back to the arena.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ArenaTests
{
	[Fact]
	public void TheArenaRanksUsersShowsAVisitedTeamAndStartsWithThePvpTeam()
	{
		using (Play play = new Play())
		{
			play.Login("arena1", "pw1");
			string screen = play.Do("click GuiLobbyMenu.OnClick_Arena", "wait 0.5");
			Assert.Contains("Rank: Rank 1", screen);
			Assert.Contains("Frame/Record/Win: 0 wins", screen);

			// The top-ranked nickname is read before the visit so the friend view can be matched
			// against it.
			string top = UserInfoManager.Instance().m_arenaRankInfoList[0].m_userNickName;
			screen = play.Do("click GuiLobbyArena_Rank.OnButton_Visit", "wait 0.5");
			Assert.Contains("[GuiLobbyFriendMenu]", screen);
			Assert.Contains("Name: " + top, screen);
			Assert.True(UnitManager.Instance().GetFriendCharacaterList().Count >= 3);
			Assert.Contains("[GuiLobbyArena]", play.Do("click GuiLobbyFriendMenu.OnClick_Back", "wait 0.5"));

			// The options' BGM pair is a toggle group of its own: the ranking tab stays on.
			screen = play.Do("click GuiLobbyTopBarAds.OnClick_Option", "toggle GuiLobbyOption/Bgm/Off on", "click GuiLobbyOption.Close");
			Assert.Contains("TabRankingAll: [x]", screen);
			Assert.Contains("TabRankingFriend: [x]", play.Do("toggle GuiLobbyArena/Frame/Tab/TabRankingFriend on"));
			Assert.Contains("TabRankingAll: [ ]", play.Screen);

			// The PvP tab takes a hero out of the PvP team; the ready panel shows the other two.
			play.Do("click GuiLobbyArena.OnClick_Ready", "click GuiLobbyArenaReady.OnButton_Hero");
			Assert.Contains("TabPvp: [x]", play.Screen);
			play.Do("click GuiMyCharacterList_Character#2.OnClick_Character", "click GuiInventory.OnClick_TeamOut", "wait 0.5");
			screen = play.Do("click GuiMyCharacterList.Close");
			Assert.Contains("[GuiLobbyArenaReady]", screen);
			// With one hero taken out, two Lv1 hero slots remain on the ready panel.
			Assert.Equal(2, Regex.Matches(screen, @"Team/Hero\d/Level: Lv1").Count);
			// Exactly one hero is left outside the PvP team.
			Assert.Single(UnitManager.Instance().GetMyAllCharacaterInfoList().FindAll(h => h.teamPvp == 0));

			play.Do("click GuiLobbyArenaReady.OnButton_Start", "wait 1");
			// The ticket count after the start is checked directly. The second test, starting from
			// one ticket, expects the count unchanged.
			Assert.Equal(18, UserInfoManager.Instance().m_dungeonTicket);
			Assert.Equal(EGameMode.GameMode_Arena, UserInfoManager.Instance().m_eGameMode);
			// The opponent's name comes from a fixed set, so any one of the five passes.
			Assert.Contains(UserInfoManager.Instance().m_enemyNickName, new[] { "Aria", "Borin", "Cyra", "Dax", "Elka" });
			Assert.NotEmpty(UnitManager.Instance().GetEnemyHeroList());
		}
	}

	[Fact]
	public void AStartWithFewerThanTwoTicketsShowsItsMessage()
	{
		using (Play play = new Play())
		{
			// Set before Login so the new user starts with a single ticket.
			play.Server.StartTickets = 1;
			play.Login("arena2", "pw2");
			string screen = play.Do("click GuiLobbyMenu.OnClick_Arena", "click GuiLobbyArena.OnClick_Ready", "click GuiLobbyArenaReady.OnButton_Start", "wait 0.5");
			Assert.Contains("Msg: Not enough tickets.", screen);
			Assert.Contains("[GuiLobbyArenaReady]", screen);
			Assert.Equal(1, UserInfoManager.Instance().m_dungeonTicket);
		}
	}

	[Fact]
	public void AnArenaMatchCountsDownEndsWithTheResultAndReturnsToTheArena()
	{
		using (Play play = new Play())
		{
			play.Login("arena3", "pw3");
			string screen = play.Do("click GuiLobbyMenu.OnClick_Arena", "click GuiLobbyArena.OnClick_Ready", "click GuiLobbyArenaReady.OnButton_Start", "until GuiGameArena", "wait 2.5");
			Assert.Contains("Player/Name: arena3", screen);
			Assert.Contains("Enemy/Name: " + UserInfoManager.Instance().m_enemyNickName, screen);
			// The pattern accepts 09:56 to 09:58, giving slack around the 2.5 s wait.
			Assert.Matches("Time: 09:5[6-8]", screen);
			Assert.Equal(3, UnitManager.Instance().GetMyArenaHeroList().Count);

			// One side is down well within a minute.
			for (int i = 0; i < 60 && !screen.Contains("[GuiGameArenaResult]"); ++i)
				screen = play.Do("wait 1");
			UserInfoManager user = UserInfoManager.Instance();
			bool won = user.m_recordWin == 1;
			// Exactly one match is on the record, as either a win or a loss.
			Assert.Equal(1, user.m_recordWin + user.m_recordLose);
			Assert.Contains(won ? "Win: Win" : "Lose: Lose", screen);
			// The losing side's health bar is drained to zero.
			Assert.Equal(0f, SingletonUi<GuiGameArena>.Instance.transform.Find(won ? "Enemy/Hp" : "Player/Hp").GetComponent<UISprite>().fillAmount);

			screen = play.Do("click GuiGameArenaResult.OnButton_Quit", "until GuiLobbyArena", "wait 0.5");
			// Back in the arena, the record line shows the single result.
			Assert.Contains(won ? "Win: 1 wins" : "Lose: 1 losses", screen);
		}
	}
}
