/*
 * Exercises the friend lobby and the chat against the in-process server stub. It covers finding,
 * accepting, adding and removing friends, sending hearts, viewing a friend's heroes, and chat
 * lines reaching the stub's ChatLines. Names pulls, in screen order, the name captions of one row
 * path out of the printed screen, so assertions compare whole lists of names. OpenFriends opens
 * the friend lobby on one tab and waits half a second for the list to come in. The expected names
 * and counts are those the stub gives a new account, as the assertions fix them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class FriendChatTests
{
	static string[] Names(string screen, string row)
	{
		// The row text goes straight into the pattern, and \w+ stops at the first non-word
		// character. For example, "...GridFriend(Clone)/Name: Borin" yields "Borin", while a name
		// with a space would be cut at the space.
		return Regex.Matches(screen, row + @"\(Clone\)/Name: (\w+)").Select(m => m.Groups[1].Value).ToArray();
	}

	static string OpenFriends(Play play, string tab)
	{
		// Clicking the menu and toggling the tab alone do not fill the lists; the 0.5 s wait gives
		// the server's reply time to draw them.
		return play.Do("click GuiLobbyMenu.OnClick_Friend", "toggle GuiLobbyFriend/Frame/Tab/" + tab + " on", "wait 0.5");
	}

	[Fact]
	public void FriendsAreFoundAddedAcceptedSentHeartsViewedAndDeleted()
	{
		using (Play play = new Play())
		{
			play.Login();
			string s = OpenFriends(play, "TabFriendFind");
			Assert.Contains("Requests 2/50", s);
			Assert.Equal(new[] { "Borin", "Dax" }, Names(s, "FindWaitAccept/Scroll View/Grid/GridFriend"));
			// The recommended list has no fixed order, so both sides are compared after sorting.
			Assert.Equal(new[] { "Cyra", "Elka" }, Names(s, "FindRecommand/Scroll View/Grid/GridFriend").OrderBy(n => n));
			// Accepts the first pending request and, after the list redraws, declines the one
			// left. The assertions below confirm no requests remain and the friends are Aria and
			// Borin.
			play.Do("click GuiLobbyFriend_FindWaitAccept_GridFriend.OnClick_Accept", "wait 0.5", "click GuiLobbyFriend_FindWaitAccept_GridFriend.OnClick_Del");
			s = play.Do("wait 0.5");
			Assert.Contains("Requests 0/50", s);
			Assert.Equal(new[] { "Aria", "Borin" }, Names(s, "ViewFriendList/Scroll View/Grid/GridItemFriend"));
			// The lower-case input "cyra" still finds Cyra.
			play.Do("input GuiLobbyFriend_FindRecommand/Input cyra", "click GuiLobbyFriend_FindRecommand.OnClick_Serarch", "wait 0.5");
			Assert.Equal(new[] { "Cyra" }, Names(play.Screen, "FindRecommand/Scroll View/Grid/GridFriend"));
			play.Do("click GuiLobbyFriend_FindRecommand_GridFriend.OnClick_Add", "wait 0.5", "click GuiLobbyFriend_FindRecommand.OnClick_Refresh", "wait 0.5");
			// After adding Cyra and refreshing, she is no longer recommended and the list holds
			// Dax and Elka.
			Assert.Equal(new[] { "Dax", "Elka" }, Names(play.Screen, "FindRecommand/Scroll View/Grid/GridFriend").OrderBy(n => n));

			play.Do("toggle GuiLobbyFriend/Frame/ViewFriendList/Sort/TabSortConnectTime on");
			// The expected order is computed from the friend list in UserInfoManager, newest
			// m_lastTime first, instead of being written out.
			string[] byTime = UserInfoManager.Instance().m_friendList.OrderByDescending(f => f.m_lastTime).Select(f => f.m_userName).ToArray();
			Assert.Equal(byTime, Names(play.Screen, "ViewFriendList/Scroll View/Grid/GridItemFriend"));
			// The name sort is restored so the first row is Aria again for the heart, view and
			// delete clicks below.
			play.Do("toggle GuiLobbyFriend/Frame/ViewFriendList/Sort/TabSortName on");

			// One heart sent raises the count from 10 to 11. Sending to all, after the confirm
			// box, brings it to 12 once the box has gone.
			Assert.Contains("Heart: 11", play.Do("click GuiLobbyFriend_List_Friend.OnClick_HeartSend", "wait 0.5"));
			play.Do("click GuiLobbyFriend_List.OnClick_HeartAllSend", "click GuiMsgBox.Click_Ok");
			Assert.Contains("Borin 님에게", play.Screen);
			s = play.Do("wait 1.5");
			Assert.Contains("Heart: 12", s);
			Assert.DoesNotContain("GuiMsgBox", s);

			s = play.Do("click GuiLobbyFriend_List_Friend.OnClick_View", "wait 0.5");
			Assert.Contains("[GuiLobbyFriendMenu]", s);
			Assert.Contains("Name: Aria", s);
			List<UnitCharacter> team = UnitManager.Instance().GetFriendCharacaterList();
			// Viewing a friend spawns that friend's team of at least three units, and the list
			// screen must show one level row per unit.
			Assert.True(team.Count >= 3 && team.All(u => u.isSpawn()));
			s = play.Do("click GuiLobbyFriendMenu.OnClick_CharacterList", "wait 0.5");
			Assert.Equal(team.Count, Regex.Matches(s, @"GridUnit\(Clone\)/Level: ").Count);
			// The grade sort puts a higher grade first, whatever the levels.
			Assert.True(GuiLobbyFriendCharacterList.SortByGrade(new PlayerInfo { unitID = 1, level = 30 }, new PlayerInfo { unitID = 3, level = 1 }) > 0);

			play.Do("click GuiLobbyFriendCharacterList.Close", "click GuiLobbyFriendMenu.OnClick_Back");
			OpenFriends(play, "TabFriendList");
			// The test reopens the friend list, because the delete button lives there; the confirm
			// box names Aria.
			Assert.Contains("Remove Aria", play.Do("click GuiLobbyFriend_List_Friend.OnClick_Del"));
			s = play.Do("click GuiMsgBox.Click_Ok", "wait 0.5");
			Assert.Contains("Friends 1/50", s);
			Assert.Equal(new[] { "Borin" }, Names(s, "ViewFriendList/Scroll View/Grid/GridItemFriend"));
		}
	}

	[Fact]
	public void AnEmptySearchIsRefusedAndAnUnknownNicknameFindsNobody()
	{
		using (Play play = new Play())
		{
			play.Login();
			OpenFriends(play, "TabFriendFind");
			// An empty search is refused with a message box before anything goes to the server.
			Assert.Contains("[GuiMsgBox]", play.Do("click GuiLobbyFriend_FindRecommand.OnClick_Serarch"));
			play.Do("click GuiMsgBox.Click_Ok", "input GuiLobbyFriend_FindRecommand/Input Nobody", "click GuiLobbyFriend_FindRecommand.OnClick_Serarch");
			// Until polls for up to 6 s until the recommended list is empty, so the assertion
			// after it reads the settled screen.
			play.Until(() => Names(play.Screen, "FindRecommand/Scroll View/Grid/GridFriend").Length == 0);
			Assert.Empty(Names(play.Screen, "FindRecommand/Scroll View/Grid/GridFriend"));
		}
	}

	[Fact]
	public void ChatLinesGoToTheChatServerAndOthersLinesShowWithTheNotice()
	{
		// ChatInterval is set to 1 before boot, and the test then expects a notice line from
		// someone within 1.5 s.
		using (Play play = new Play(configure: s => s.ChatInterval = 1))
		{
			play.Login();
			// Chat is only checked once the message server connection is up.
			play.Until(() => NetMsgServer.Instance().IsConnect());
			Assert.True(NetMsgServer.Instance().IsConnect());
			Assert.Matches(@"GuiChatNotice\]\n  Root/Label: \w+: ", play.Do("wait 1.5"));
			OpenFriends(play, "TabFriendList");
			play.Do("click GuiLobbyFriend_List_Friend.OnClick_View", "wait 0.5", "click GuiLobbyFriendMenu.OnClick_Chat");
			string s = play.Do("input GuiChat/MsgList/Input hello all", "click GuiChat.OnClick_ChatSend", "wait 0.5");
			Assert.Contains("Item(Clone): You joined the general chat channel.", s);
			Assert.Contains("Item(Clone): tester1: hello all", s);
			Assert.Contains("tester1: hello all", play.Server.ChatLines);
			int said = play.Server.ChatLines.Count(l => l.StartsWith("tester1"));
			play.Do("click GuiChat.OnClick_ChatSend", "wait 0.5");
			// A second send with no new input adds no line on the server and no row on the screen.
			Assert.Equal(said, play.Server.ChatLines.Count(l => l.StartsWith("tester1")));
			Assert.Single(Regex.Matches(play.Screen, "Item\\(Clone\\): tester1"));
			// Past the 50-line cap the oldest row takes the newest line at the end.
			for (int i = 0; i <= 50; i++)
				GuiChat.Instance.AddMsg("line " + i);
			string[] rows = Regex.Matches(play.Game.Shell.Screen(), @"Item\(Clone\): (.*)").Select(m => m.Groups[1].Value).ToArray();
			Assert.Equal((50, "line 50"), (rows.Length, rows[rows.Length - 1]));
		}
	}
}
