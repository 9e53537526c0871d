using System;
using System.IO;
using Host;
using Xunit;

// Boots the game as the host does (same scene builders, the server stand-in in process on free
// loopback ports, a fresh data folder) and drives it with the host's typed commands.
public sealed class Play : IDisposable
{
	public readonly Game Game;
	public string Screen;

	// The sockets' callbacks run on the thread pool: let them start at once, as on the host's own
	// threads, rather than wait for the pool to grow while a test sleeps between frames.
	static Play()
	{
		System.Threading.ThreadPool.SetMinThreads(16, 16);
	}

	public Play(string platform = "WindowsEditor", Action<Settings> configure = null, string data = null, string language = "English")
	{
		Settings s = Settings.Parse(new[] { "--platform", platform, "--language", language,
			"--data", data ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")) });
		s.GamePort = s.WebPort = 0;
		if (configure != null)
			configure(s);
		Game = Game.Boot(s);
		Screen = Game.Shell.Screen();
	}

	public GameServerStub Server { get { return Game.Server; } }

	// Runs the commands in order and returns the last screen; a command that fails fails the test.
	public string Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			Screen = Game.Shell.Run(line);
			Assert.False(Screen.StartsWith("error:") || Screen.StartsWith("unknown command"), line + "\n" + Screen);
		}
		return Screen;
	}

	// Runs frames until the condition holds (at most 6 s), for a reply of the server.
	public string Until(Func<bool> shown)
	{
		for (int i = 0; i < 120 && !shown(); ++i)
			Do("wait 0.05");
		return Screen;
	}

	public string WaitFor(string text)
	{
		return Until(() => Screen.Contains(text));
	}

	// A new ID account logged in on the desktop title, in the lobby.
	public string Login(string id = "tester1", string pw = "pass1")
	{
		return Do("until GuiTitle", "wait 1", "input GuiTitle/Start/Local/ID " + id, "input GuiTitle/Start/Local/PW " + pw,
			"click GuiTitle.OnClick_Login", "until GuiLobbyMenu", "wait 0.5");
	}

	public void Dispose()
	{
		Game.Dispose();
	}
}
