// Stand-in for the game's web server (registration, contest check and score upload), state kept in a file.
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;

namespace GameServer;

/// <summary>
/// Routes match on the path only, so requests sent through it as an HTTP proxy
/// ("POST http://game.example/UFZ/Register.php") and direct requests are served alike.
/// </summary>
public static class GameServerHost
{
	/// <summary>
	/// Builds and starts the server. With port 0, Address(app) (or app.Urls.First()) gives the bound address.
	/// Players and scores are read from dataFile and written to it on change; with none they stay in memory.
	/// </summary>
	public static WebApplication Start(string url = "http://127.0.0.1:0", double contestSeconds = 86400, double refreshSeconds = 5, string dataFile = null)
	{
		WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
		builder.Logging.SetMinimumLevel(LogLevel.Warning);
		WebApplication app = builder.Build();
		app.Urls.Clear();
		app.Urls.Add(url);
		Game game = new Game(contestSeconds, refreshSeconds, dataFile);
		app.MapPost("/UFZ/Register.php", async (HttpRequest req) => Reply(game.Register(await Puid(req))));
		app.MapPost("/UFZ/Check.php", async (HttpRequest req) => Reply(game.Check(await Puid(req))));
		app.MapGet("/update/{**rest}", (HttpRequest req) => Reply(game.Update(req.Path.Value.Substring("/update/".Length))));
		app.StartAsync().GetAwaiter().GetResult();
		return app;
	}

	/// <summary>The address the server is listening on, e.g. "http://127.0.0.1:41234".</summary>
	public static string Address(WebApplication app)
	{
		return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
	}

	static async Task<string> Puid(HttpRequest req)
	{
		if (!req.HasFormContentType)
			return null;
		IFormCollection form = await req.ReadFormAsync();
		return form["puid"].FirstOrDefault();
	}

	// Keys are written as given (no camel-casing).
	static IResult Reply(object body)
	{
		return Results.Text(JsonSerializer.Serialize(body), "application/json");
	}

	sealed class Game
	{
		readonly object gate = new object();
		readonly double contestSeconds, refreshSeconds;
		readonly string dataFile;
		readonly Saved saved = new Saved();

		public Game(double contestSeconds, double refreshSeconds, string dataFile)
		{
			this.contestSeconds = contestSeconds;
			this.refreshSeconds = refreshSeconds;
			this.dataFile = dataFile;
			if (dataFile != null && File.Exists(dataFile))
				saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(dataFile));
		}

		// What the data file holds.
		sealed class Saved
		{
			public HashSet<string> Players { get; set; } = new HashSet<string>();
			// contest number -> player id -> best score (rows)
			public Dictionary<int, Dictionary<string, int>> Scores { get; set; } = new Dictionary<int, Dictionary<string, int>>();
		}

		// Called with the gate held.
		void Save()
		{
			if (dataFile != null)
				File.WriteAllText(dataFile, JsonSerializer.Serialize(saved));
		}

		// Contest n covers the n-th stretch of contestSeconds since the Unix epoch, so a restarted
		// server answers the same contest.
		int Contest(out double secondsLeft)
		{
			double t = (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
			int n = (int)Math.Floor(t / contestSeconds) + 1;
			secondsLeft = n * contestSeconds - t;
			return n;
		}

		public object Register(string puid)
		{
			if (string.IsNullOrEmpty(puid))
				return new { error = "missing puid" };
			lock (gate)
			{
				if (!saved.Players.Add(puid))
					return new { UIDTaken = 1 };
				Save();
			}
			return new { ok = 1 };
		}

		public object Check(string puid)
		{
			lock (gate)
			{
				if (puid == null || !saved.Players.Contains(puid))
					return new { CallAgain = 1 };
				int current = Contest(out double left);
				// Rounded down, so the game's clock runs out no later than the contest does, and no
				// upload of the ended contest's run reaches the next one.
				int s = (int)left;
				List<object> results = new List<object>();
				foreach (int c in saved.Scores.Keys.Where(c => c < current).OrderByDescending(c => c))
				{
					Dictionary<string, int> board = saved.Scores[c];
					if (board.TryGetValue(puid, out int mine))
						results.Add(new { rankGlobal = Rank(board, mine), nbPlayersGlobal = board.Count });
				}
				return new
				{
					ContestId = current,
					HLeft = s / 3600,
					MLeft = s % 3600 / 60,
					SLeft = s % 60,
					RedisRefresh = refreshSeconds,
					Results = results
				};
			}
		}

		// path: <uid>/<seg1>/<seg2>/<seg3>/<seg4>/<seg5>, built as in NetAPI.RefreshRedisData.
		public object Update(string path)
		{
			string[] parts = path.Split('/');
			if (parts.Length != 6)
				return new { error = "expected uid and five segments" };
			string uid = parts[0];
			int score = 0, sum = 0;
			for (int i = 1; i <= 5; i++)
			{
				string seg = parts[i];
				if (seg.Length != 8 || !char.IsAsciiDigit(seg[6]))
					return new { error = "malformed segment " + i };
				int digit = seg[6] - '0';
				score = score * 10 + digit;
				sum += digit;
			}
			int sumSent = TwoDigits(parts[1]), complementSent = TwoDigits(parts[2]);
			if (sumSent < 0 || complementSent < 0)
				return new { error = "malformed checksum" };
			if (sumSent != sum || complementSent != 45 - sum)
				return new { error = "checksum mismatch" };
			lock (gate)
			{
				if (!saved.Players.Contains(uid))
					return new { error = "unknown uid" };
				int current = Contest(out _);
				if (!saved.Scores.TryGetValue(current, out Dictionary<string, int> board))
					saved.Scores[current] = board = new Dictionary<string, int>();
				if (!board.TryGetValue(uid, out int best) || score > best)
				{
					board[uid] = score;
					Save();
				}
				int mine = board[uid];
				// The four nearest, listed highest first: the game takes the last entry above
				// the avatar and the first one below it as its neighbours.
				int[] others = board.Where(p => p.Key != uid)
					.OrderBy(p => Math.Abs(p.Value - mine)).ThenByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal)
					.Take(4).Select(p => p.Value).OrderByDescending(v => v).ToArray();
				return new { rank = Rank(board, mine), others };
			}
		}

		// Characters 1..2 as a number, or -1.
		static int TwoDigits(string seg)
		{
			return char.IsAsciiDigit(seg[1]) && char.IsAsciiDigit(seg[2]) ? (seg[1] - '0') * 10 + (seg[2] - '0') : -1;
		}

		// 1 + the number of players with a higher best score; equal scores share a place.
		static int Rank(Dictionary<string, int> board, int score)
		{
			return 1 + board.Values.Count(v => v > score);
		}
	}
}
