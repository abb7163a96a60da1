/*
 * Drives whole game flows through the Gui click methods and checks menus, texts, saved
 * PlayerPrefs, avatar height and sounds. Tests write PlayerPrefs before a click, and the start,
 * relive and restart paths then show the effect. Asserted avatar heights are 3 units per floor
 * plus 0.178, so floor 10 gives 30.178 and floor 13 gives 39.178. Layout and Plays turn scene
 * state and played one-shots into values a test can compare. The last two tests build scene
 * components by hand with Make, away from the tower.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Contest and relax starts, death, reliving, pause, the XP and credits menus, going to the
/// background, sound, and the scene components.
/// </summary>
public class MenuTests : GameTest
{
	static float Y { get { return Avatar.transform.position.y; } }

	static AudioSource Fx { get { return Root.GetComponent<AudioSource>(); } }

	/// <summary>
	/// What each floor holds and where, to a tenth; moving platforms by height only.
	/// </summary>
	static string Layout()
	{
		// Each child of a Floor_ object, other than AvaTile ones, becomes floor name plus own name
		// plus its height in tenths. Fixed parts also add their z in tenths; moving parts add "~"
		// instead, since their z changes over time. A local position of (0, 0.34, -0.12) gives
		// heights 3 and -1, so the entry ends in "3,-1". Sorting makes the string independent of
		// the order FindObjectsOfType returns.
		List<string> parts = new List<string>();
		foreach (Transform t in Object.FindObjectsOfType<Transform>())
		{
			if (t.parent != null && t.parent.name.StartsWith("Floor_") && !t.name.StartsWith("AvaTile"))
			{
				Vector3 p = t.localPosition * 10;
				parts.Add(t.parent.name + t.name + (int)Mathf.Round(p.y) + (t.GetComponent<MovingPartScript>() != null ? "~" : "," + (int)Mathf.Round(p.z)));
			}
		}
		parts.Sort();
		return string.Join(";", parts);
	}

	static int Plays(AudioSource source, string clip)
	{
		// Counts the one-shots recorded on the source whose clip name contains the text. The count
		// only grows during a test, so tests compare running totals.
		return source.OneShots.FindAll(s => s.clip.name.Contains(clip)).Count;
	}

	static void Die()
	{
		// Waits up to 200 frames because the end menu appears about 150 frames after death, as the
		// death test shows.
		Tpc.Die();
		RunUntil(() => Shows("InGameEndMenu"), 200);
	}

	[Fact]
	public void AContestStartsAtTheHigherSavedFloorAndItsSeedBuildsTheSameTower()
	{
		Launch();
		// The run starts at the higher of the two saved floors: 10 beats 4, which gives 30.178.
		PlayerPrefs.SetInt("dlycttcp", 10);
		PlayerPrefs.SetInt("dlyctnsff", 4);
		Gui.ClickStartEndlessModeNormal();
		Hold(1);
		Assert.Equal(30.178f, Y, 3);
		string tower = Layout();
		// Quit then Restart, and a fresh start from the main menu, must each rebuild the identical
		// tower, since the seed stays the same.
		Gui.ClickQuit();
		Gui.ClickRestart();
		Hold(1);
		Assert.Equal(tower, Layout());
		Gui.ClickQuit();
		Gui.ClickBackToMenu();
		Gui.ClickStartEndlessModeNormal();
		Hold(1);
		Assert.Equal(tower, Layout());
		Gui.ClickQuit();
		// Raising dlyctnsff to 20 makes it the higher value, so the restart begins at 60.178.
		PlayerPrefs.SetInt("dlyctnsff", 20);
		Gui.ClickRestart();
		Assert.Equal(60.178f, Y, 3);
	}

	[Fact]
	public void ARelaxGameBuildsANewTowerFromFloorZeroAndShowsNoRank()
	{
		Launch();
		PlayerPrefs.SetInt("dlycttcp", 10);
		Gui.ClickStartEndlessModeNormal();
		Gui.ClickQuit();
		Gui.ClickBackToMenu();
		PlayerPrefs.SetInt("dlycttrank", 3);
		// The contest checkpoint and a saved rank of 3 are both set, yet relax starts at floor
		// zero (0.178). After 30 frames the rank panel's x still reads 144.
		Gui.ClickStartEndlessModeRelax();
		Hold(1);
		Assert.Equal(0.178f, Y, 3);
		string tower = Layout();
		Hold(30);
		Assert.Equal(144f, GameObject.Find("PanelRank").GetComponent<RectTransform>().anchoredPosition3D.x);
		// The server check after an ad keeps the relax seed.
		int seed = Root.Game.LevelSeed;
		Die();
		Gui.ClickWatchAdToRelive();
		RunUntil(() => Shows("InGameInterface"));
		Assert.Equal(seed, Root.Game.LevelSeed);
		Gui.ClickQuit();
		Gui.ClickBackToMenu();
		Gui.ClickStartEndlessModeRelax();
		Hold(1);
		// A second relax start rolls a new seed, so the layout differs from the first.
		Assert.NotEqual(tower, Layout());
	}

	[Fact]
	public void DyingShowsTheGameOverMenuWithTheScreenshotThreeSecondsLater()
	{
		OwnServer();
		Launch();
		PlayerPrefs.SetInt("dlycttcp", 10);
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(12);
		// Waits for a saved rank before dying, so the end menu has one to show: "1 ST".
		RunUntil(() => PlayerPrefs.GetInt("dlycttrank") > 0);
		Tpc.Die();
		// One frame after death, the particle system, the UFZ.png screenshot and one game-over
		// jingle already exist.
		Hold(1);
		Assert.NotNull(GameObject.Find("DeathPartSystem(Clone)"));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "UFZ.png")));
		Assert.Equal(1, Plays(Fx, "GameOverJingle"));
		// At 0.02 s per frame, 1 + 146 frames is 2.94 s, so the in-game screen still shows. The
		// end menu must follow within the next 6 frames.
		Hold(146);
		Assert.True(Shows("InGameInterface"));
		RunUntil(() => Shows("InGameEndMenu"), 6);
		Assert.Equal("Game Over !", TextOf("MENDTT"));
		Assert.Equal("You are: 1 ST", TextOf("MENDRESB"));
		Assert.True(Shows("MENDScreenShotBlock"));
		// Two relive offers: the checkpoint (10) and, after an ad, the floor reached (12). A death
		// shows no resume panel.
		Assert.Equal("Continue from floor 10", TextOf("MENDCPTXT"));
		Assert.Equal("Continue from floor 12", TextOf("MENDADFLOOR"));
		Assert.False(Shows("MENDRESUMEPANEL"));
	}

	[Fact]
	public void TheAdOfferNeedsABestFloorAboveTheCheckpointAndAReadyAd()
	{
		Launch();
		PlayerPrefs.SetInt("dlycttcp", 10);
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(10);
		// With no ad ready, whether the ad panel shows depends on the best floor. At 10 it only
		// equals the checkpoint, so the panel stays hidden.
		Advertisement.Ready = false;
		Die();
		Assert.True(Shows("MENDCPPANEL"));
		Assert.False(Shows("MENDADPANEL"));
		Assert.Equal(10, PlayerPrefs.GetInt("dlyctnsff"));
		Gui.ClickReliveFromCheckpoint();
		ClimbTo(11);
		Die();
		// At 11 the panel shows, but the button is disabled with the Not ready text. A click
		// leaves the end menu in place.
		Assert.True(Shows("MENDADPANEL"));
		Assert.False(Gui.MENDWATCHAD.enabled);
		Assert.Equal("Not ready", TextOf("MENDADBTNTT"));
		Gui.ClickWatchAdToRelive();
		Assert.True(Shows("InGameEndMenu"));
	}

	[Fact]
	public void ReliveFromTheCheckpointOrAfterAnAdFromTheFloorOfDeath()
	{
		Launch();
		PlayerPrefs.SetInt("dlycttcp", 10);
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(13);
		Die();
		Gui.ClickReliveFromCheckpoint();
		Hold(1);
		// The checkpoint relive puts the avatar at floor 10, shrunk below 0.1. It grows back to
		// its 0.15 scale within 10 frames.
		Assert.Equal(30.178f, Y, 3);
		Assert.True(Avatar.transform.localScale.x < 0.1f);
		Hold(10);
		Assert.Equal(0.15f, Avatar.transform.localScale.x, 3);

		ClimbTo(13);
		Die();
		// Skipped and Failed ads both leave the end menu. Only Finished goes through the loading
		// menu and back to the floor of death: 13 × 3 + 0.178 = 39.178. That path also clears
		// GameLeftforAd.
		Advertisement.Result = ShowResult.Skipped;
		Gui.ClickWatchAdToRelive();
		Advertisement.Result = ShowResult.Failed;
		Gui.ClickWatchAdToRelive();
		Hold(5);
		Assert.True(Shows("InGameEndMenu"));
		Advertisement.Result = ShowResult.Finished;
		Gui.ClickWatchAdToRelive();
		Assert.True(Shows("LoadingMenu"));
		RunUntil(() => Shows("InGameInterface"));
		Assert.Equal(39.178f, Y, 3);
		Assert.Equal(0, PlayerPrefs.GetInt("GameLeftforAd"));
	}

	[Fact]
	public void PauseResumesTheSameRunOrRestartsANewRunOfTheSameMode()
	{
		Launch();
		Gui.ClickStartEndlessModeRelax();
		ClimbTo(3);
		Gui.ClickQuit();
		// Quit during a run reuses the end menu as a pause: "Quit ?" title, resume panel, no
		// checkpoint panel.
		Assert.Equal("Quit ?", TextOf("MENDTT"));
		Assert.True(Shows("MENDRESUMEPANEL"));
		Assert.False(Shows("MENDCPPANEL"));
		Gui.ClickResume();
		Hold(2);
		Assert.True(Shows("InGameInterface"));
		Assert.Equal(3, Root.Game.GetFloor());
		// Restart counts as a new game: nbgames rises by exactly one, the mode stays relax and the
		// floor goes back to 0.
		int games = PlayerPrefs.GetInt("nbgames");
		Gui.ClickQuit();
		Gui.ClickRestart();
		Hold(1);
		Assert.True(Shows("InGameInterface"));
		Assert.True(Root.Game.isEndlessRelax);
		Assert.Equal(0, Root.Game.GetFloor());
		Assert.Equal(games + 1, PlayerPrefs.GetInt("nbgames"));
		Gui.ClickQuit();
		Gui.ClickBackToMenu();
		Assert.True(Shows("MainMenu"));
		Assert.False(Shows("InGameEndMenu"));
	}

	[Fact]
	public void TheXpMenuUpgradesABonusAndAnAdGivesAQuarterOfTheNextLevel()
	{
		Launch();
		// With 2 points and magnet level 1 the upgrade costs 1. Afterwards level 2 gives 8.0 s, 1
		// point is left and one wand sound plays.
		PlayerPrefs.SetInt("BSkillPoints", 2);
		PlayerPrefs.SetInt("BMagnetLVL", 1);
		Gui.ShowXPMEnu();
		Assert.Equal("Upgrade: 1 Point", TextOf("XPMAGNETBTNText"));
		Gui.UpgradeBonusMagnet();
		Assert.Equal("LVL 2/10", TextOf("XPMAGNETLVL"));
		Assert.Equal("Duration: 8.0 Sec", TextOf("XPMAGNETTD"));
		Assert.Equal("Skill points: +1", TextOf("XPMSPTS"));
		Assert.Equal(1, Plays(Fx, "MagicWand"));

		// The ad offers a quarter of the next level's 100 XP, which is 25. A skipped ad adds
		// nothing to PXP.
		Assert.Equal("And get 25 XP", TextOf("XPADVAL"));
		Advertisement.Result = ShowResult.Skipped;
		Gui.ClickWatchAdForXp();
		Assert.Equal(0, PlayerPrefs.GetInt("PXP"));
		Advertisement.Result = ShowResult.Finished;
		Gui.ClickWatchAdForXp();
		// A finished ad passes through the loading menu before the XP menu shows 25/100.
		Assert.True(Shows("LoadingMenu"));
		RunUntil(() => Shows("XpMenu"));
		Assert.Equal("XP: 25/100", TextOf("XPMXP"));
	}

	[Fact]
	public void UpgradesCostTheLevelUpToFourAndStopAtTen()
	{
		Launch();
		// Cost follows the level, capped at 4. Giant at 0 costs 0, sman at 5 costs 4, money at 3
		// costs 3, and shield at 10 is maxed. The durations here and in the magnet test, 8, 14 and
		// 20 s at levels 2, 6 and 10, all equal 5 + 1.5 × level.
		PlayerPrefs.SetInt("BSkillPoints", 7);
		PlayerPrefs.SetInt("BSmanLVL", 5);
		PlayerPrefs.SetInt("BMoneyLVL", 3);
		PlayerPrefs.SetInt("BShieldLVL", 10);
		Gui.ShowXPMEnu();
		Assert.Equal("Upgrade: 0 Point", TextOf("XPGIANTBTNText"));
		Assert.Equal("Upgrade: 4 Points", TextOf("XPSMANBTNText"));
		Assert.Equal("Maxed out", TextOf("XPSHIELDBTNText"));
		Assert.Equal("Duration: 20.0 Sec", TextOf("XPSHIELDTD"));
		Assert.False(Gui.XPSHIELDBTN.interactable);
		// 7 − 4 leaves 3 points. That is below the next sman cost of 4, so its button turns off,
		// while money at cost 3 stays on.
		Gui.UpgradeBonusSman();
		Assert.Equal(3, PlayerPrefs.GetInt("BSkillPoints"));
		Assert.Equal("Duration: 14.0 Sec", TextOf("XPSMANTD"));
		Assert.False(Gui.XPSMANBTN.interactable);
		Assert.True(Gui.XPMONEYBTN.interactable);
		// A click on the disabled button changes nothing: the level stays 6.
		Gui.UpgradeBonusSman();
		Assert.Equal(6, PlayerPrefs.GetInt("BSmanLVL"));
		// A level-0 upgrade is free, so the points stay at 3.
		Gui.UpgradeBonusGiant();
		Assert.Equal(1, PlayerPrefs.GetInt("BGiantLVL"));
		Assert.Equal(3, PlayerPrefs.GetInt("BSkillPoints"));
	}

	[Fact]
	public void TheCreditsOpenTheRatingAndProfileAddresses()
	{
		Launch();
		Gui.ShowCreditMenu();
		Assert.True(Shows("CreditsMenu"));
		Assert.False(Shows("MainMenu"));
		// Each call records one opened address, in order: the store page first, then the profile
		// page.
		Gui.RateTheGame();
		Gui.FollowMeTwitter();
		Assert.Equal(2, Application.OpenedURLs.Count);
		Assert.StartsWith("market://details?id=", Application.OpenedURLs[0]);
		Assert.EndsWith("user?screen_name=example_dev", Application.OpenedURLs[1]);
		Gui.ClickBackToMenu();
		Assert.False(Shows("CreditsMenu"));
	}

	[Fact]
	public void GoingToTheBackgroundSavesAndComingBackChecksTheServerAgain()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		ClimbTo(6);
		// Pausing writes the prefs to PlayerPrefs.json at once, with the floor reached in
		// dlycttfloor.
		EngineLoop.Pause(true);
		string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
		Assert.Equal(6, JsonDocument.Parse(saved).RootElement.GetProperty("dlycttfloor").GetInt32());
		// Coming back goes through the loading menu again before the main menu.
		EngineLoop.Pause(false);
		Assert.True(Shows("LoadingMenu"));
		RunUntil(() => Shows("MainMenu"));

		// Back from a finished ad: to the game, or to the XP menu.
		PlayerPrefs.SetInt("GameLeftforAd", 1);
		EngineLoop.Pause(true);
		EngineLoop.Pause(false);
		RunUntil(() => Shows("InGameInterface"));
		// A GameLeftforAd of 1 leads back to the game and 2 to the XP menu. After the XP case it
		// is back to 0.
		PlayerPrefs.SetInt("GameLeftforAd", 2);
		EngineLoop.Pause(true);
		EngineLoop.Pause(false);
		RunUntil(() => Shows("XpMenu"));
		Assert.Equal(0, PlayerPrefs.GetInt("GameLeftforAd"));
	}

	[Fact]
	public void MusicLoopsEffectsVaryAndTheRunSoundPlaysOnTheGround()
	{
		Launch();
		// The music starts once at launch.
		Assert.Equal(1, Plays(Fx, "Music"));
		// Two-second frames, so that the track's 138 s pass quickly.
		float step = EngineLoop.Step;
		// The old step is kept and restored in finally, so later tests run at their usual frame
		// length.
		EngineLoop.Step = 2;
		try
		{
			// Until Time.time reaches 137 there is still only one play. Two more 2 s frames pass
			// the track's end, and it is played again.
			while (Time.time < 137)
			{
				EngineLoop.Frame();
			}
			Assert.Equal(1, Plays(Fx, "Music"));
			EngineLoop.Run(2);
			Assert.Equal(2, Plays(Fx, "Music"));
		}
		finally
		{
			EngineLoop.Step = step;
		}

		Gui.ClickStartEndlessModeNormal();
		// Index 1 takes the second AudioSource under Root, the one that must play the run clip.
		AudioSource run = Root.GetComponentsInChildren<AudioSource>()[1];
		Hold(2);
		Assert.True(run.isPlaying);
		Assert.True(Plays(run, "run") > 0);
		// Lifting the avatar to 0.45, off the ground, stops the run sound within 2 frames.
		Avatar.transform.position = new Vector3(0.017f, 0.45f, 0.214f);
		Hold(2);
		Assert.False(run.isPlaying);
	}

	[Fact]
	public void EffectVolumesStayInTheirRangesAndTheHydraulicFadesWithDistance()
	{
		Launch();
		// Before a run starts, no hydraulic sound plays, even at distance 0.
		Root.SND.PlayHydraulicSound(0);
		Assert.Equal(0, Plays(Fx, "Hydraulic"));
		Gui.ClickStartEndlessModeRelax();
		// Volume falls linearly from 1 at 0.3 to 0 at 5. At 2.65 it is (5 − 2.65) / (5 − 0.3) =
		// 0.5. Volumes are rounded to thousandths before comparing.
		foreach (float d in new[] { 0.3f, 2.65f, 5f })
		{
			Root.SND.PlayHydraulicSound(d);
		}
		List<float> v = Fx.OneShots.FindAll(s => s.clip.name.StartsWith("Hydraulic")).ConvertAll(s => Mathf.Round(s.volume * 1000) / 1000);
		Assert.Equal(new[] { 1f, 0.5f, 0f }, v.ToArray());

		// Clearing first makes only jump sounds count. Thirty jumps must all lie between 0.5 and
		// 0.7 and must not all be equal.
		Fx.OneShots.Clear();
		for (int i = 0; i < 30; i++)
		{
			Root.SND.PlayJumpSound();
		}
		List<float> vol = Fx.OneShots.ConvertAll(s => s.volume);
		Assert.All(vol, x => Assert.InRange(x, 0.5f, 0.7f));
		Assert.True(vol.Exists(x => x != vol[0]));
	}

	static GameObject Make(string name, GameObject parent, Vector3 at)
	{
		// The parent is set first, then the world position, so at is a world position whatever the
		// parent.
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform);
		}
		go.transform.position = at;
		return go;
	}

	[Fact]
	public void SceneComponentsMoveAndAreCollectedOrDestroyOnContact()
	{
		Launch();
		GameObject pathA = Make("PathA", null, new Vector3(0, 5, 0));
		MovingBlockTypeA a = pathA.AddComponent<MovingBlockTypeA>();
		a.Block = Make("Block", pathA, Vector3.one);
		a.RectPathA = true;
		a.autoInit = true;
		GameObject pathB = Make("PathB", null, new Vector3(0, 8, 0));
		MovingBlockTypeB b = pathB.AddComponent<MovingBlockTypeB>();
		b.Block = Make("BlockB", pathB, new Vector3(0, 8, 0));
		MovingPartScript part = Make("Part", null, Vector3.zero).AddComponent<MovingPartScript>();
		part.Maxz = 1.5f;
		part.speed = 1;
		part.StartToRight = true;
		GameObject holder = Make("GemHolder", null, Vector3.zero);
		GemScript gem = Make("Gem", holder, Vector3.zero).AddComponent<GemScript>();
		gem.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		GameObject floor = Make("ClockFloor", null, Vector3.zero);
		ClockScript clock = Make("Clock", floor, Vector3.zero).AddComponent<ClockScript>();
		clock.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		clock.BGTile = Make("BGTile", clock.gameObject, Vector3.zero);
		BoxCollider monster = Make("Monster", null, Vector3.zero).AddComponent<BoxCollider>();
		monster.gameObject.AddComponent<MonsterScript>();
		GameObject prey = Make("Prey", null, Vector3.zero);
		GameObject other = Make("OtherMonster", null, Vector3.zero);
		other.tag = "Monster";

		Hold(50);
		// After 50 frames, 1 s at 0.02, block B has risen 0.3, the part has moved 1 at speed 1,
		// and the gem holder has turned 10°. The clock's BGTile now sits under the clock's own
		// parent.
		Assert.True(Vector3.Distance(new Vector3(0, 5.3f, 0), a.Block.transform.position) < 0.001f);
		Assert.Equal(8.3f, b.Block.transform.position.y, 3);
		Assert.Equal(1f, part.transform.position.z, 2);
		Assert.Equal(10f, holder.transform.rotation.eulerAngles.y, 0);
		Assert.Equal(floor.transform, clock.BGTile.transform.parent);
		Hold(40);
		// By 90 frames the part would be at 1.8, past Maxz 1.5, so it has turned back: 1.5 − 0.3 =
		// 1.2.
		Assert.InRange(part.transform.position.z, 1.17f, 1.23f);
		// Carried 10 away, path A is rebuilt where it now is.
		pathA.transform.position += new Vector3(0, 0, 10);
		Hold(5);
		Assert.Equal(10f, a.Block.transform.position.z, 3);
		Assert.Equal(5.57f, a.Block.transform.position.y, 2);

		// The monster destroys a plain object it touches but not one tagged Monster.
		EngineLoop.Contact(monster, prey.AddComponent<SphereCollider>());
		EngineLoop.Contact(monster, other.AddComponent<SphereCollider>());
		Hold(1);
		Assert.True(prey == null);
		Assert.False(other == null);
		// Avatar contact destroys the gem and the clock, and the clock takes its BGTile with it.
		EngineLoop.Contact(Avatar.GetComponent<CapsuleCollider>(), gem.GetComponent<Collider>());
		EngineLoop.Contact(Avatar.GetComponent<CapsuleCollider>(), clock.GetComponent<Collider>());
		Hold(1);
		Assert.True(gem == null);
		Assert.True(clock == null);
		Assert.True(clock.BGTile == null);
	}

	[Fact]
	public void BlockPathsCarryLeftoverDistanceAndRunBothWays()
	{
		// Init must spend all of startWithDist along the path and leave it at 0. For example, 0.6
		// up plus 0.1 along z makes 0.7, and in reverse 1.6 along z plus 0.1 up makes 1.7.
		foreach (var (vertical, reverse, startWith, end) in new[] { (false, false, 0.7f, new Vector3(0, 0.6f, 0.1f)), (false, true, 1.7f, new Vector3(0, 0.1f, 1.6f)), (true, false, 0.5f, new Vector3(0, 0.3f, 0)) })
		{
			GameObject path = Make("Path", null, Vector3.zero);
			MovingBlockTypeA a = path.AddComponent<MovingBlockTypeA>();
			a.Block = Make("Block", path, Vector3.zero);
			a.RectPathA = !vertical;
			a.VerticalPathA = vertical;
			a.reverse = reverse;
			a.startWithDist = startWith;
			a.Init();
			Assert.True(Vector3.Distance(end, a.Block.transform.position) < 0.001f);
			Assert.Equal(0, a.startWithDist);
		}
	}
}
