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
			Assert.Equal(StageTitle.eState.Loading, ((StageTitle)StageManager.Instance().CurrentStage).State);
			Assert.Contains("Version: v1.0.0", play.Screen);
		}
	}

	[Fact]
	public void ANewerVersionOnTheServerShowsTheNewVersionBox()
	{
		using (Play play = new Play(configure: s => s.NewerVersion = true))
		{
			play.Do("until GuiMsgBox");
			Assert.Contains("A new version is out", play.Do("wait 1"));
			Assert.NotEqual(StageTitle.eState.Loading, ((StageTitle)StageManager.Instance().CurrentStage).State);
		}
	}

	[Fact]
	public void MaintenanceShowsTheServersMessageAndOkQuits()
	{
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
			string screen = play.Login("newbie", "pw1");
			Assert.Contains("Name: newbie", screen);
			Assert.Contains("Gold: 10000", screen);
		}
	}
}
