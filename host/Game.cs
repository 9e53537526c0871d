using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	// Boots the game as the engine host would: settings, the server stand-in, scenes, first scene.
	public sealed class Game : IDisposable
	{
		public GameServerStub Server;
		public Shell Shell = new Shell();

		public static Game Boot(Settings s)
		{
			EngineHost.Reset();
			UserInfoManager.Instance().Destroy();
			StorePlugin.PayNext = false;	// unpaid unless the run's own test sets it
			StorePlugin.NewerVersion = s.NewerVersion;
			EngineHost.DataPath = s.Data;
			Application.platform = s.Platform;
			Application.systemLanguage = s.Language;
			Game game = new Game();
			if (s.IsLocal)
			{
				game.Server = new GameServerStub();
				game.Server.NewerVersion = s.NewerVersion;
				game.Server.MaintenanceMessage = s.Maintenance;
				game.Server.ChatInterval = s.ChatInterval;
				game.Server.StartHeroes.AddRange(Kit(s.StartHeroes));
				game.Server.StartItems.AddRange(Kit(s.StartItems));
				game.Server.Start(s.GamePort, s.WebPort);
				s.GamePort = game.Server.GamePort;
				s.WebPort = game.Server.WebPort;
				AppDef.GATE_SERVER_PORT = game.Server.GatePort;
			}
			AppDef.LOGIN_SERVER_IP = s.Server;
			AppDef.LOGIN_SERVER_PORT = s.GamePort;
			AppDef.WEB_SERVER_URL = string.Format("http://{0}:{1}/DevilSlayer/Server/", s.Server, s.WebPort);
			Scenes.Register();
			Application.LoadLevel("SceneLogo");
			EngineHost.Step();
			return game;
		}

		// "id:exp:enchant,..." (exp and enchant may be left out) as { id, exp, enchant } each.
		static IEnumerable<int[]> Kit(string text)
		{
			return text.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => (x + ":0:0").Split(':').Take(3).Select(int.Parse).ToArray());
		}

		public void Dispose()
		{
			if (Server != null)
				Server.Stop();
		}
	}
}
