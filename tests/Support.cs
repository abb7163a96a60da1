using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using GameServer;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as its start does: a fresh engine, its own saved-data folder, the
/// start's scene, and a game server stand-in on 127.0.0.1 reached as the game's HTTP proxy.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly Relay Proxy = new Relay();
	static WebApplication shared;
	WebApplication own;

	protected GUIScript Gui;

	protected static GameRoot Root { get { return GameRoot.Instance; } }

	protected static GameObject Avatar { get { return GameObject.Find("Avatar"); } }

	protected static ThirdPersonController Tpc { get { return Avatar.GetComponent<ThirdPersonController>(); } }

	protected GameTest()
	{
		HttpClient.DefaultProxy = Proxy;
		NewDevice();
		if (shared == null)
		{
			shared = GameServerHost.Start();
		}
		Proxy.Target = new Uri(GameServerHost.Address(shared));
	}

	/// <summary>
	/// Another install of the game: its own saved data, no scene yet.
	/// </summary>
	protected static void NewDevice()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "tower-tests", Guid.NewGuid().ToString("N"));
		EngineLoop.Reset();
	}

	/// <summary>
	/// A server of this test's own, where contests last that long; it replaces the one before.
	/// </summary>
	protected void OwnServer(double contestSeconds = 86400, double refreshSeconds = 0.2, string dataFile = null)
	{
		own?.StopAsync().Wait();
		own = GameServerHost.Start("http://127.0.0.1:0", contestSeconds, refreshSeconds, dataFile);
		Proxy.Target = new Uri(GameServerHost.Address(own));
	}

	/// <summary>
	/// This test's own server stops: the game's requests fail until OwnServer starts another.
	/// </summary>
	protected void ServerDown()
	{
		own.StopAsync().Wait();
		own = null;
	}

	/// <summary>
	/// The scene loads, the loading screen shows while the player registers and the server is
	/// checked, then the main menu.
	/// </summary>
	protected void Launch()
	{
		Gui = Scene.Build();
		EngineLoop.Frame();
		Assert.True(Shows("LoadingMenu"));
		RunUntil(() => Shows("MainMenu"));
	}

	protected static bool Shows(string name)
	{
		return GameObject.Find(name) != null;
	}

	protected static string TextOf(string name)
	{
		return GameObject.Find(name).GetComponent<Text>().text;
	}

	/// <summary>
	/// Frames go on until done, with a little real time for the server's answers (sleepMs after
	/// each). The avatar is held where it is: with no body moving, it would take itself for stuck
	/// and lift itself.
	/// </summary>
	protected static void RunUntil(Func<bool> done, int frames = 3000, int sleepMs = 1)
	{
		GameObject avatar = Avatar;
		Vector3 at = avatar.transform.position;
		for (int i = 0; i < frames && !done(); i++)
		{
			EngineLoop.Frame();
			avatar.transform.position = at;
			Thread.Sleep(sleepMs);
		}
		Assert.True(done(), "not reached in " + frames + " frames");
	}

	protected static void Hold(int frames)
	{
		int n = 0;
		RunUntil(() => n++ >= frames, frames + 1);
	}

	/// <summary>
	/// Where a climb would have taken the avatar, floor by floor (five rows of 0.6), a frame on
	/// each, so that the tower streams as it does in a climb.
	/// </summary>
	protected static void ClimbTo(int floor, float z = 0.214f)
	{
		for (int f = Math.Min((int)(Avatar.transform.position.y / 3f), floor); f <= floor; f++)
		{
			Avatar.transform.position = new Vector3(0.017f, f * 3f + 0.2f, z);
			EngineLoop.Frame();
		}
	}

	/// <summary>
	/// A box collider on a hard-brick layer, for the avatar's raycasts.
	/// </summary>
	protected static GameObject Box(Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject("TestBox");
		box.layer = LayerMask.NameToLayer("HardBrick");
		box.transform.position = position;
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	public virtual void Dispose()
	{
		// An exception in any script's callback fails the test.
		Exception[] errors = EngineLoop.Errors.ToArray();
		EngineLoop.Reset();
		if (own != null)
		{
			own.StopAsync().Wait();
		}
		Assert.Empty(errors);
	}

	class Relay : IWebProxy
	{
		public Uri Target;

		public ICredentials Credentials { get; set; }

		public Uri GetProxy(Uri destination)
		{
			return Target;
		}

		public bool IsBypassed(Uri host)
		{
			return false;
		}
	}
}
