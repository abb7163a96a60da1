// Stand-in for the Unity engine: the application, saved preferences, time, input, screen, device and log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		/// <summary>
		/// Unity's SystemLanguage lists many more languages, so the numeric values of these members
		/// differ from Unity's.
		/// </summary>
		Chinese, French, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		static string dataPath;

		/// <summary>Addresses passed to OpenURL, in order (stand-in only).</summary>
		public static List<string> OpenedURLs = new List<string>();

		// A blank 2x2 PNG, what a screenshot of this screen-less stand-in holds.
		static readonly byte[] BlankPng = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x02, 0x00, 0x00, 0x00, 0x02, 0x08, 0x02, 0x00, 0x00, 0x00, 0xFD, 0xD4, 0x9A,
			0x73, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x60, 0x40, 0x06, 0x00,
			0x00, 0x0E, 0x00, 0x01, 0x3A, 0x35, 0x04, 0x56, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
			0xAE, 0x42, 0x60, 0x82 };

		/// <summary>PERSISTENT_DATA_PATH, else ~/.local/share/tower-game, unless set; created when read.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = dataPath ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "tower-game");
				}
				Directory.CreateDirectory(path);
				return path;
			}
			// Unity's persistentDataPath has no setter.
			set { dataPath = value; }
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				string name = culture.Name;
				switch (culture.TwoLetterISOLanguageName)
				{
					case "zh":
						if (name.StartsWith("zh-Hans") || name == "zh-CN" || name == "zh-SG")
						{
							return SystemLanguage.ChineseSimplified;
						}
						if (name.StartsWith("zh-Hant") || name == "zh-TW" || name == "zh-HK" || name == "zh-MO")
						{
							return SystemLanguage.ChineseTraditional;
						}
						return SystemLanguage.Chinese;
					case "fr": return SystemLanguage.French;
					// English and every other language give Unknown here, unlike Unity, which
					// names them.
					default: return SystemLanguage.Unknown;
				}
			}
		}

		/// <summary>Opens nothing: the address is logged and kept in OpenedURLs.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			OpenedURLs.Add(url);
		}

		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), BlankPng);
		}
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written by Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || file != loadedFrom)
				{
					Load(file);
				}
				return values;
			}
		}

		static void Load(string file)
		{
			values = new Dictionary<string, object>();
			loadedFrom = file;
			if (!File.Exists(file))
			{
				return;
			}
			try
			{
				using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.String)
					{
						values[p.Name] = p.Value.GetString();
					}
					else if (p.Value.ValueKind == JsonValueKind.Number && p.Value.TryGetInt32(out int i))
					{
						values[p.Name] = i;
					}
				}
			}
			catch (JsonException e)
			{
				Debug.LogWarning("PlayerPrefs.json is unreadable, starting empty: " + e.Message);
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static string GetString(string key)
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : "";
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static void Save()
		{
			Dictionary<string, object> current = Values;
			string temp = loadedFrom + ".tmp";
			using (FileStream stream = File.Create(temp))
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				writer.WriteStartObject();
				foreach (KeyValuePair<string, object> p in current)
				{
					if (p.Value is int i)
					{
						writer.WriteNumber(p.Key, i);
					}
					else
					{
						writer.WriteString(p.Key, (string)p.Value);
					}
				}
				writer.WriteEndObject();
			}
			File.Move(temp, loadedFrom, true);
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime
		{
			// A fixed step, where Unity's deltaTime is the measured length of the last frame.
			get { return EngineLoop.Step; }
		}

		public static float fixedDeltaTime
		{
			// Read-only and tied to Step here, where Unity lets a script set fixedDeltaTime.
			get { return EngineLoop.Step; }
		}
	}

	public static class Input
	{
		static readonly HashSet<int> buttonsDown = new HashSet<int>();

		/// <summary>Settable by the caller (stand-in only); zero by default.</summary>
		public static Vector3 acceleration { get; set; }

		public static bool GetMouseButton(int button)
		{
			return buttonsDown.Contains(button);
		}

		/// <summary>Presses or releases a mouse button (a touch) until changed again (stand-in only).</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if (down)
			{
				buttonsDown.Add(button);
			}
			else
			{
				buttonsDown.Remove(button);
			}
		}

		internal static void Clear()
		{
			buttonsDown.Clear();
			acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width
		{
			// A fixed size, where Unity reports the current screen or window size in pixels.
			get { return 1080; }
		}

		public static int height
		{
			get { return 1920; }
		}
	}

	public static class SystemInfo
	{
		/// <summary>Derived from the machine's name: the same on every run of this machine.</summary>
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant(); }
		}
	}

	/// <summary>Writes to standard error, so a program reading standard output is not disturbed.</summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine("[Log] " + message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("[Warning] " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("[Error] " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine("[Exception] " + exception);
		}
	}
}
