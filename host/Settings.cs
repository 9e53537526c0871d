using System;
using System.IO;
using UnityEngine;

namespace Host
{
	// The start's settings, from the command line.
	public class Settings
	{
		public RuntimePlatform Platform = RuntimePlatform.WindowsEditor;
		public SystemLanguage Language = SystemLanguage.English;
		public string Server = "127.0.0.1";
		public string Data = Path.Combine(Path.GetTempPath(), "game-data");
		public int GamePort = 10002;
		public int WebPort = 10000;
		public bool NewerVersion;
		public string Maintenance;
		public int ChatInterval = 30;
		public string StartHeroes = "", StartItems = "";	// a new account's extras: "id:exp:enchant,..."

		public bool IsLocal { get { return Server == "127.0.0.1"; } }

		public static Settings Parse(string[] args)
		{
			Settings s = new Settings();
			for (int i = 0; i < args.Length; i += 2)
			{
				if (args[i] == "--newer-version")
				{
					s.NewerVersion = true;
					--i;
					continue;
				}
				string value = args[i + 1];
				switch (args[i])
				{
					case "--maintenance": s.Maintenance = value; break;
					case "--platform": s.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), value); break;
					case "--language": s.Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), value); break;
					case "--server": s.Server = value == "localhost" ? "127.0.0.1" : value; break;
					case "--data": s.Data = value; break;
					case "--start-heroes": s.StartHeroes = value; break;
					case "--start-items": s.StartItems = value; break;
					default: throw new ArgumentException("unknown setting " + args[i]);
				}
			}
			return s;
		}
	}
}
