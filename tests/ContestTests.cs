using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The daily contest with the game server stand-in: registration, server check, score sync, the
/// contest ending, XP and the checkpoint.
/// </summary>
public class ContestTests : GameTest
{
	[Fact]
	public void ASecondLaunchSkipsRegistrationAndARestartedServerKnowsThePlayer()
	{
		string data = Path.Combine(Application.persistentDataPath, "GameServer.json");
		OwnServer(dataFile: data);
		Launch();
		string uid = PlayerPrefs.GetString("User_UID");
		RunUntil(() => TextOf("MMEndlessNormalTLEFT") != "Time left: 0H 00M 00S");
		Assert.Matches(@"^Time left: (1?\d|2[0-3])H [0-5]\dM [0-5]\dS$", TextOf("MMEndlessNormalTLEFT"));
		Assert.Equal("Not ranked", TextOf("MMEndlessNormalWR"));
		Assert.False(Shows("MMXpBlock"));
		EngineLoop.Quit();
		EngineLoop.Reset();
		OwnServer(dataFile: data);
		Launch();
		Assert.Equal(uid, PlayerPrefs.GetString("User_UID"));
	}

	[Fact]
	public void ALaunchWhileTheServerIsDownWaitsOnTheLoadingScreenUntilItAnswers()
	{
		string data = Path.Combine(Application.persistentDataPath, "GameServer.json");
		// The first launch registers the player, the second only checks the server.
		for (int launch = 0; launch < 2; launch++)
		{
			OwnServer(dataFile: data);
			ServerDown();
			Gui = Scene.Build();
			EngineLoop.Frame();
			// The request sent in that frame has failed by then.
			Thread.Sleep(1000);
			Hold(2);
			Assert.True(Shows("LoadingMenu"));
			OwnServer(dataFile: data);
			RunUntil(() => Shows("MainMenu"));
			EngineLoop.Quit();
			EngineLoop.Reset();
		}
	}

	void PlayContestTo(int floor)
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(floor);
		// Two answers: the second is for a score sent after the climb.
		for (int i = 0; i < 2; i++)
		{
			PlayerPrefs.SetInt("dlycttrank", 0);
			RunUntil(() => PlayerPrefs.GetInt("dlycttrank") > 0);
		}
	}

	[Fact]
	public void ScoreUploadsRankThePlayerAndShowTheNeighboursFloors()
	{
		OwnServer();
		PlayContestTo(20);
		NewDevice();
		PlayContestTo(4);
		NewDevice();
		PlayContestTo(10);
		Assert.Equal(2, PlayerPrefs.GetInt("dlycttrank"));
		RunUntil(() => TextOf("IGIRank") == "You are: 2 ND");
		Assert.Equal("prev. player at floor 20", TextOf("IGIPrev"));
		Assert.Equal("next player at floor 4", TextOf("IGINext"));
		// The face tile of the player above sits on that player's row (about 100).
		bool tileAbove = false;
		foreach (MeshFilter tile in Object.FindObjectsOfType<MeshFilter>())
		{
			tileAbove |= tile.name.StartsWith("AvaTile") && tile.transform.position.y > 0.3f + 99 * 0.6f;
		}
		Assert.True(tileAbove);
	}

	[Fact]
	public void TimeRunningOutEndsTheContestGameAndTheNextContestClearsItsProgress()
	{
		OwnServer(contestSeconds: 6);
		Launch();
		// From a contest's start: the game's clock runs ahead of the server's.
		int contest = Root.Game.LevelSeed + 1;
		RunUntil(() => Root.Game.LevelSeed == contest, 20000);
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(4);
		// Frames at the engine's pace, so that a slow answer on a busy machine still ranks the
		// run before the game's clock (ahead of the server's) runs out.
		RunUntil(() => PlayerPrefs.GetInt("dlycttrank") > 0, 3000, 20);
		RunUntil(() => Shows("InGameEndMenu"));
		Assert.Equal("Time's up !", TextOf("MENDTT"));
		Assert.Equal(0, PlayerPrefs.GetInt("dlyctnsff"));
		Assert.Equal(4, PlayerPrefs.GetInt("dlycttfloor"));
		Assert.Equal(1, PlayerPrefs.GetInt("dlycttrank"));
		RunUntil(() => Root.Game.LevelSeed == contest + 1, 20000);
		// The ended run's height is not uploaded into the new contest.
		Hold(100);
		Assert.Equal(0, PlayerPrefs.GetInt("dlycttfloor"));
		Assert.Equal(0, PlayerPrefs.GetInt("dlycttrank"));
		Assert.Equal(0, PlayerPrefs.GetInt("dlyctcntxp"));
		Assert.True(Shows("MainMenu"));
		Assert.Equal("1 ST / 1 Players", TextOf("LatestResultRes"));
		Assert.Equal(new[] { 0f, 100f }, Root.Game.GraphRes);
		Assert.NotNull(GameObject.Find("GLine"));
	}

	[Fact]
	public void AContestRunEarnsXpForNewFloorsOnceAndLevelsUp()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(12);
		Gui.ClickQuit();
		Assert.Equal("XP: +120 !", TextOf("MENDXP"));
		Assert.Equal("At floor: 12", TextOf("MENDRESA"));
		Assert.Equal(12, PlayerPrefs.GetInt("dlyctnsff"));
		Assert.Equal(1, PlayerPrefs.GetInt("PLVL"));
		Assert.Equal(2, PlayerPrefs.GetInt("BSkillPoints"));
		Gui.ClickResume();
		Hold(2);
		Gui.ClickQuit();
		Assert.Equal("XP: +0 !", TextOf("MENDXP"));
		Gui.ClickBackToMenu();
		Assert.Equal("XP: 20/150", TextOf("MMXP"));
		Assert.Equal("LVL 1", TextOf("MMLVL"));
		Gui.ShowXPMEnu();
		Assert.Equal(0, PlayerPrefs.GetInt("nfolvlup"));
	}

	[Fact]
	public void HittingTheCheckpointBrickBuysTheFloorFor200Coins()
	{
		Launch();
		PlayerPrefs.SetInt("dlycttcoins", 199);
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(10, 3.1f);
		Assert.True(Program.Contact("CheckPointBrick"));
		Text message = GameObject.Find("IGICPYES").GetComponent<Text>();
		// Tried 0.75 s after the contact; cleared on a 0.25 s tick after 5 s.
		Hold(280);
		Assert.True(message.enabled);
		Assert.Equal("Not enough coins", message.text);
		Assert.Equal(0, PlayerPrefs.GetInt("dlycttcp"));
		Hold(25);
		Assert.False(message.enabled);

		Assert.True(Program.Contact("Coin"));
		Assert.Equal(200, Root.Game.CoinsAmount());
		Program.Contact("CheckPointBrick");
		Hold(40);
		Assert.Equal("Unlocked!", TextOf("IGICPYES"));
		Assert.Equal(0, Root.Game.CoinsAmount());
		Assert.Equal(10, PlayerPrefs.GetInt("dlycttcp"));
		Assert.True(GameObject.Find("CPRoomPartSystem").GetComponent<ParticleSystem2D>().Active);
	}
}
