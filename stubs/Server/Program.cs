// Stand-in for the game's web server: command-line entry that runs GameServerHost until killed.
using System.Globalization;

namespace GameServer;

public static class Program
{
	// --urls (default http://127.0.0.1:5080), --contest-seconds or CONTEST_SECONDS (default 86400),
	// --refresh-seconds or REFRESH_SECONDS (default 5), --data-file or DATA_FILE (default GameServer.json,
	// where players and scores are kept). "--name value" and "--name=value" both work.
	public static void Main(string[] args)
	{
		string url = Setting(args, "urls", null) ?? "http://127.0.0.1:5080";
		double contest = double.Parse(Setting(args, "contest-seconds", "CONTEST_SECONDS") ?? "86400", CultureInfo.InvariantCulture);
		double refresh = double.Parse(Setting(args, "refresh-seconds", "REFRESH_SECONDS") ?? "5", CultureInfo.InvariantCulture);
		string data = Setting(args, "data-file", "DATA_FILE") ?? "GameServer.json";
		WebApplication app = GameServerHost.Start(url, contest, refresh, data);
		Console.WriteLine("Game server stand-in listening on " + GameServerHost.Address(app));
		app.WaitForShutdown();
	}

	static string Setting(string[] args, string name, string env)
	{
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--" + name && i + 1 < args.Length)
				return args[i + 1];
			if (args[i].StartsWith("--" + name + "="))
				return args[i].Substring(name.Length + 3);
		}
		return env == null ? null : Environment.GetEnvironmentVariable(env);
	}
}
