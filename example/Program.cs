using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's start: does the engine's part and no more. It builds the scene, runs the engine
/// stand-in's frames all the time in real time and reads typed lines beside them, carrying each
/// out between two frames and printing what the screen shows after it:
///   a public GUIScript method with no parameters (a button press), e.g. ClickStartEndlessModeNormal
///   touch [frames]      a touch held for that many frames (10 by default)
///   contact NAME        the avatar touches the nearest active object of that name
///   background          the app goes to the background and comes back
///   wait [frames]       frames pass (1 by default)
/// </summary>
public static class Program
{
	public static void Main()
	{
		GUIScript gui = Scene.Build();
		Frame();
		Show();
		// Lines are read beside the frames, which go on while nothing is typed.
		BlockingCollection<string> lines = new BlockingCollection<string>();
		Thread reader = new Thread(() =>
		{
			string typed;
			while ((typed = Console.ReadLine()) != null)
			{
				lines.Add(typed);
			}
			lines.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();
		while (!lines.IsCompleted)
		{
			if (!lines.TryTake(out string line))
			{
				Frame();
				continue;
			}
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			int frames = 1;
			if (words.Length > 1)
			{
				int.TryParse(words[1], out frames);
			}
			MethodInfo button = typeof(GUIScript).GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
			if (button != null && button.DeclaringType == typeof(GUIScript))
			{
				button.Invoke(gui, null);
				Run(1);
			}
			else if (words[0] == "touch")
			{
				Input.SetMouseButton(0, true);
				Run(words.Length > 1 ? frames : 10);
				Input.SetMouseButton(0, false);
			}
			else if (words[0] == "contact" && words.Length > 1)
			{
				Contact(words[1]);
				Run(1);
			}
			else if (words[0] == "background")
			{
				EngineLoop.Pause(true);
				EngineLoop.Pause(false);
				Run(1);
			}
			else if (words[0] == "wait")
			{
				Run(frames);
			}
			else
			{
				Console.WriteLine("unknown: " + line);
				continue;
			}
			Show();
		}
		EngineLoop.Quit();
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Frame();
		}
	}

	static readonly Stopwatch Clock = Stopwatch.StartNew();
	static double lastFrameAt = double.NegativeInfinity;

	/// <summary>
	/// Frames keep to real time as the engine's do: each starts a step after the one before, or at
	/// once when the one before took longer.
	/// </summary>
	static void Frame()
	{
		double now = Clock.Elapsed.TotalSeconds;
		double at = lastFrameAt + EngineLoop.Step;
		if (at > now)
		{
			Thread.Sleep(TimeSpan.FromSeconds(at - now));
		}
		else
		{
			at = now;
		}
		lastFrameAt = at;
		EngineLoop.Frame();
	}

	/// <summary>
	/// What the physics engine would report: the avatar meets the nearest active object of that
	/// name (a copy's "(Clone)" suffix aside).
	/// </summary>
	public static bool Contact(string name)
	{
		GameObject avatar = GameObject.Find("Avatar");
		Collider nearest = null;
		foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>())
		{
			GameObject go = c.gameObject;
			if ((go.name == name || go.name == name + "(Clone)") && go != avatar && (nearest == null || Vector3.Distance(go.transform.position, avatar.transform.position) < Vector3.Distance(nearest.transform.position, avatar.transform.position)))
			{
				nearest = c;
			}
		}
		if (nearest == null)
		{
			Console.WriteLine("nothing named " + name);
			return false;
		}
		EngineLoop.Contact(avatar.GetComponent<CapsuleCollider>(), nearest);
		return true;
	}

	/// <summary>
	/// The text of every active Text, by object name.
	/// </summary>
	public static void Show()
	{
		foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			if (t.enabled)
			{
				Console.WriteLine(t.gameObject.name + ": " + t.text);
			}
		}
		Console.WriteLine("--");
	}
}
