using System;

namespace Host
{
	// dotnet run --project host -- [--platform WindowsEditor|Android|IPhonePlayer] [--language English|Korean|Japanese] [--server 127.0.0.1] [--data DIR]
	// the server stand-in: [--newer-version] [--maintenance MESSAGE] [--start-heroes id:exp:enchant,...] [--start-items id:exp:enchant,...]
	public static class Program
	{
		public static int Main(string[] args)
		{
			Settings settings = Settings.Parse(args);
			using (Game game = Game.Boot(settings))
			{
				Console.Write(game.Shell.Screen());
				string line;
				while (!game.Shell.Quit && (line = Console.ReadLine()) != null)
				{
					if (line.Trim().Length == 0)
						continue;
					Console.Write(game.Shell.Run(line));
				}
			}
			return 0;
		}
	}
}
