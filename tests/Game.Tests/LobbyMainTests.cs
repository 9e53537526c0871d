/*
 * Checks the lobby's top bars, user panel and options popup, then the ticket regeneration, the
 * keep-alive ping and the busy overlay, all through Play. The second test locks the server stub to
 * hold its reply. It also sets a private field through reflection so a ping falls due at once
 * instead of after a minute.
 */
using System;
using System.Reflection;
using Xunit;

public class LobbyMainTests
{
	[Fact]
	public void TheLobbyShowsTheBarsTheUserAndTheTeamAndOpensTheOptions()
	{
		using (Play play = new Play())
		{
			string screen = play.Login("lobbyist", "pw1");
			Assert.Contains("Gold: 10000", screen);
			Assert.Contains("Cash: 100", screen);
			Assert.Contains("Heart: 10", screen);
			Assert.Contains("Ticket: 20/20", screen);
			Assert.Contains("Name: lobbyist", screen);
			Assert.Contains("Level: Lv1", screen);
			Assert.Contains("Friend/New: New", screen);
			Assert.Contains("Post/New: New", screen);
			Assert.Contains("[GuiLobbyMenuEvent]", screen);
			Assert.Contains("LvName: Lv1 Knight", screen);
			Assert.Equal("Knight", GuiLobbyUserInfo.Instance.GetComponentInChildren<UITexture>().mainTexture.name);
			Assert.Contains("Version: ", play.Do("click GuiLobbyTopBar.OnClick_Option"));
			Assert.Contains("[GuiLobbyOption]", play.Screen);
		}
	}

	[Fact]
	public void TicketsRegenerateThePingKeepsAliveAndTheBusyOverlayWaitsForTheReply()
	{
		using (Play play = new Play())
		{
			// One ticket short of the maximum, with StartTicketWait at 5, so a regenerated ticket
			// is due soon after login.
			play.Server.StartTickets = Common.DUNGEON_TICKET_MAX - 1;
			play.Server.StartTicketWait = 5;
			string screen = play.Login();
			Assert.Contains("Ticket: 19/20", screen);
			Assert.Contains("Ticket/Time: 0:0", screen);
			// B1 and B3: the server holds its reply while the ticket comes back.
			lock (play.Server)
			{
				for (int i = 0; i < 60 && !screen.Contains("Ticket: 20/20"); ++i)
					screen = play.Do("wait 0.1");
				Assert.Contains("[GuiLoadingNetwork]", screen);
			}
			Assert.DoesNotContain("Ticket/Time", screen);
			// After the lock is released, the overlay must clear within 20 frames of 0.1 s.
			for (int i = 0; i < 20 && screen.Contains("[GuiLoadingNetwork]"); ++i)
				screen = play.Do("wait 0.1");
			Assert.DoesNotContain("[GuiLoadingNetwork]", screen);
			// B2: a minute after the last ping the next one goes out.
			FieldInfo last = typeof(NetStreamSocket).GetField("m_lastPingTime", BindingFlags.Instance | BindingFlags.NonPublic);
			// Moving the private last-ping time back 60 s makes the next ping due at once.
			last.SetValue(NetGameServer.Instance(), DateTime.Now.AddSeconds(-60));
			play.Do("wait 0.3");
			Assert.Equal(1, play.Server.Pings);
		}
	}
}
