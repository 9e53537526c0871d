/*
 * Follows launch and sign-in through Play sessions: logo, version and maintenance checks, ID login
 * and sign-up, guest, Google Play and Facebook sign-in, the back key, and losing and regaining the
 * server. The platform name passed to Play chooses the path, and static fields on the sign-in
 * plugins and on AppDef are set before or during a session to steer it. Results are read from the
 * screen text, StageManager's stage and state, EngineHost.QuitRequested and the locally saved
 * account.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void LaunchShowsTheLogoThenTheLoginScreenAfterBothChecks()
	{
		using (Play play = new Play())
		{
			Assert.Contains("[GuiCompanyLogo]", play.Screen);
			play.Do("until GuiTitle", "wait 1");
			Assert.DoesNotContain("GuiMsgBox", play.Screen);
			// No message box and a Loading state show that both startup checks passed.
			Assert.Equal(StageTitle.eState.Loading, ((StageTitle)StageManager.Instance().CurrentStage).State);
			Assert.Contains("Version: v1.0.0", play.Screen);
		}
	}

	// Android asks the store for the market version, the other platforms the web server.
	[Theory]
	[InlineData("WindowsEditor")]
	[InlineData("Android")]
	public void ANewerVersionShowsTheNewVersionBox(string platform)
	{
		// NewerVersion makes the version source report a newer version, and the title must then
		// leave Loading.
		using (Play play = new Play(platform, s => s.NewerVersion = true))
		{
			play.Do("until GuiMsgBox");
			Assert.Contains("A new version is out", play.Do("wait 1"));
			Assert.NotEqual(StageTitle.eState.Loading, ((StageTitle)StageManager.Instance().CurrentStage).State);
		}
	}

	[Fact]
	public void MaintenanceShowsTheServersMessageAndOkQuits()
	{
		// The maintenance text from the server is shown as it is, and Ok asks the engine to quit.
		using (Play play = new Play(configure: s => s.Maintenance = "Back at noon"))
		{
			play.Do("until GuiMsgBox");
			Assert.Contains("Msg: Back at noon", play.Screen);
			play.Do("click GuiMsgBox.Click_Ok");
			Assert.True(EngineHost.QuitRequested);
		}
	}

	[Fact]
	public void AnUnknownIdIsRegisteredAndLogsInToTheLobby()
	{
		using (Play play = new Play())
		{
			// An ID with no account is registered on its first login and starts with 10000 gold.
			string screen = play.Login("newbie", "pw1");
			Assert.Contains("Name: newbie", screen);
			Assert.Contains("Gold: 10000", screen);
		}
	}

	[Fact]
	public void EmptyOrNonAlphanumericInputIsRefused()
	{
		using (Play play = new Play())
		{
			play.Do("until GuiTitle", "wait 1");
			// The checks run in order: empty ID, empty password, then letters and digits in the
			// ID, then in the password; each step fills the earlier field so the next message can
			// show.
			Assert.Contains("Msg: Please enter an ID.", play.Do("click GuiTitle.OnClick_Login"));
			play.Do("click GuiMsgBox.Click_Ok", "input GuiTitle/Start/Local/ID abc");
			Assert.Contains("Msg: Please enter a password.", play.Do("click GuiTitle.OnClick_Login"));
			play.Do("click GuiMsgBox.Click_Ok", "input GuiTitle/Start/Local/ID a-b", "input GuiTitle/Start/Local/PW pw");
			Assert.Contains("Msg: The ID may only contain letters and digits.", play.Do("click GuiTitle.OnClick_Login"));
			play.Do("click GuiMsgBox.Click_Ok", "input GuiTitle/Start/Local/ID abc", "input GuiTitle/Start/Local/PW p w");
			Assert.Contains("Msg: The password may only contain letters and digits.", play.Do("click GuiTitle.OnClick_Login"));
		}
	}

	[Fact]
	public void SignUpTakesANewIdToTheLobbyAndRefusesATakenOne()
	{
		using (Play play = new Play())
		{
			// The same script runs twice: the second time the ID exists, so the join panel stays
			// open with an error.
			string[] join = { "until GuiTitle", "wait 1", "click GuiTitle.OnClick_Join", "input GuiUserJoin/Frame/ID joiner",
				"input GuiUserJoin/Frame/PW pw1", "click GuiUserJoin.OnClick_Join", "wait 1" };
			Assert.Contains("Name: joiner", play.Do(join));
			play.Do("click GuiLobbyTopBar.OnClick_Option", "click GuiLobbyOption.OnClick_Logout", "click GuiMsgBox.Click_Ok");
			string screen = play.Do(join);
			Assert.Contains("[GuiUserJoin]", screen);
			Assert.Contains("Msg: That ID is already taken.", screen);
		}
	}

	[Fact]
	public void ANewGuestGetsAnIdThenANicknameThenTheLobby()
	{
		using (Play play = new Play("IPhonePlayer"))
		{
			play.Do("until GuiTitle", "wait 1", "click GuiTitle.OnButton_GuestLogin", "until GuiUserNickName");
			string id = string.Empty, pw = string.Empty, token = string.Empty;
			EUserAccountType type = EUserAccountType.NULL;
			// Reads the locally saved account: a guest type and a token beginning with "guest".
			UserInfoManager.Instance().GetLocalInfo(ref id, ref pw, ref token, ref type);
			Assert.Equal(EUserAccountType.GUEST, type);
			Assert.StartsWith("guest", token);
			// Aria is already taken, so a second name is needed.
			play.Do("input GuiUserNickName/Frame/Input Aria", "click GuiUserNickName.OnClick_Ok");
			Assert.Contains("Msg: That nickname is already taken.", play.Do("wait 0.5"));
			play.Do("click GuiMsgBox.Click_Ok", "input GuiUserNickName/Frame/Input Guesty", "click GuiUserNickName.OnClick_Ok", "until GuiLobbyMenu");
			Assert.Contains("Name: Guesty", play.Do("wait 0.5"));
		}
	}

	[Fact]
	public void GooglePlaySignsInThenTouchGoesToTheLobby()
	{
		GooglePlayGames.PlayGamesPlatform.UserId = "gplay7";
		// The Korean language setting must carry into m_language.
		using (Play play = new Play("Android", language: "Korean"))
		{
			play.Do("until GuiTitle", "wait 1", "click GuiTitle.OnButton_Touch", "until GuiLobbyMenu");
			Assert.Contains("Name: gplay7", play.Do("wait 0.5"));
			Assert.Equal(TableString.ELauange.KOREAN, UserInfoManager.Instance().m_language);
		}
		// A cancelled sign-in leaves the ID login open.
		GooglePlayGames.PlayGamesPlatform.UserId = null;
		// With no user id and signed out, sign-in is cancelled and the ID login fields stay
		// visible.
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		try
		{
			using (Play play = new Play("Android"))
			{
				play.Do("until GuiTitle", "wait 1");
				Assert.True(GuiTitle.Instance.transform.Find("Start/Local").gameObject.activeInHierarchy);
			}
		}
		finally
		{
			// Restores the static id so later tests see the value this test started with.
			GooglePlayGames.PlayGamesPlatform.UserId = "gplay7";
		}
	}

	[Fact]
	public void FacebookLoginGoesToTheLobby()
	{
		Facebook.Unity.FB.UserId = "fb42";
		using (Play play = new Play("IPhonePlayer"))
		{
			play.Do("until GuiTitle", "wait 1", "click GuiTitle.OnButton_FacebookLogin", "until GuiLobbyMenu");
			Assert.Contains("Name: fb42", play.Do("wait 0.5"));
		}
	}

	[Fact]
	public void TheBackKeyAsksToQuitAndOkQuits()
	{
		using (Play play = new Play())
		{
			Assert.Contains("Msg: Quit the game?", play.Do("until GuiTitle", "wait 1", "key Escape"));
			play.Do("click GuiMsgBox.Click_Ok");
			Assert.True(EngineHost.QuitRequested);
		}
	}

	[Fact]
	public void ADroppedConnectionReturnsToTheTitleAndARefusedOneOffersRetryOrLogOut()
	{
		using (Play play = new Play())
		{
			play.Login();
			// Stopping the test server drops the session; the client reports it and returns to the
			// title.
			play.Server.Stop();
			Assert.Contains("Msg: The connection to the server was lost.", play.WaitFor("connection to the server was lost"));
			play.Do("click GuiMsgBox.Click_Ok");
			Assert.Contains("[GuiTitle]", play.WaitFor("[GuiTitle]"));
			play.Do("wait 1", "click GuiMsgBox.Click_Ok", "input GuiTitle/Start/Local/ID abc", "input GuiTitle/Start/Local/PW abc", "click GuiTitle.OnClick_Login");
			Assert.Contains("Msg: Could not connect to the server. Try again?", play.WaitFor("Could not connect"));
			// Cancel closes the retry box and stays on the title, while Ok retries and fails again
			// as long as the server is down.
			Assert.DoesNotContain("Could not connect", play.Do("click GuiMsgBox.Click_Cancel"));
			play.Do("until GuiTitle", "wait 1", "click GuiTitle.OnClick_Login");
			Assert.Contains("Msg: Could not connect to the server. Try again?", play.WaitFor("Could not connect"));
			play.Do("click GuiMsgBox.Click_Ok");
			Assert.Contains("Msg: Could not connect to the server. Try again?", play.WaitFor("Could not connect"));
			// Once the server is back, a retry connects.
			play.Server.Start(play.Server.GamePort, play.Server.WebPort);
			// The server comes back on its old game and web ports; the gate port it now reports is
			// copied to AppDef so the client's next connect reaches it.
			AppDef.GATE_SERVER_PORT = play.Server.GatePort;
			Assert.Contains("Name: abc", play.Do("click GuiMsgBox.Click_Ok", "until GuiLobbyMenu", "wait 0.5"));
		}
	}
}
