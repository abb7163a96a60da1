/*
 * Moves the avatar by placing it directly each frame and checks velocity, facing, camera, the
 * streamed Floor_ rows, shadows and particles. At stands in for physics by writing the position
 * each frame. Touch wraps one such frame in a held mouse button, so a jump is decided from that
 * position and the boxes built around it. Floor_ rows are 0.6 high, five to a floor of 3 units, so
 * the row number is height / 0.6.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Running and jumping, the camera, tower streaming, the frame-rate shadow switch and the effects.
/// </summary>
public class MovementTests : GameTest
{
	/// <summary>
	/// Ground is the standing height on floor 0; Air, at 0.45, is off the ground and is used for
	/// the wall cases.
	/// </summary>
	static readonly Vector3 Ground = new Vector3(0.017f, 0.178f, 0.3f);
	static readonly Vector3 Air = new Vector3(0.017f, 0.45f, 0.4f);

	static Rigidbody Body { get { return Avatar.GetComponent<Rigidbody>(); } }

	static Transform Cam { get { return Camera.main.transform; } }

	static int JumpSounds { get { return Root.SND.GetComponent<AudioSource>().OneShots.Count(s => s.clip.name.StartsWith("JumpBreath")); } }

	void Play()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
	}

	/// <summary>
	/// Frames with the avatar placed there, as the physics engine would keep it, a little to and
	/// fro so that it does not take itself for stuck.
	/// </summary>
	static void At(Vector3 at, int frames = 1)
	{
		for (int i = 0; i < frames; i++)
		{
			// Odd frames add 0.04 to z, so the position alternates 0.4, 0.44, 0.4 and so on.
			Avatar.transform.position = at + new Vector3(0, 0, i % 2 * 0.04f);
			EngineLoop.Frame();
		}
	}

	static void Touch(Vector3 at)
	{
		Input.SetMouseButton(0, true);
		At(at);
		Input.SetMouseButton(0, false);
	}

	/// <summary>
	/// The jump puffs just lit around the avatar.
	/// </summary>
	static JumpParticuleScript[] Puffs()
	{
		// A puff counts as lit while its scale is at least 0.04 and it lies within 0.2 of the
		// avatar, so shrunk puffs drop out.
		return Object.FindObjectsOfType<JumpParticuleScript>().Where(p => p.transform.localScale.x >= 0.04f && Vector3.Distance(p.transform.position, Avatar.transform.position) < 0.2f).ToArray();
	}

	static GameObject Wall(float z, float depth = 0.05f)
	{
		return Box(new Vector3(0, 0.5f, z), new Vector3(0.5f, 0.5f, depth));
	}

	static string[] Named(string prefix)
	{
		return Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith(prefix)).OrderBy(t => t.position.y).Select(t => t.name).ToArray();
	}

	static Image[] Parts()
	{
		return Object.FindObjectsOfType<Image>().Where(i => i.name == "transform").ToArray();
	}

	[Fact]
	public void AHeldTouchJumpsFromTheGroundAndFromAWallBehindOrInFront()
	{
		Play();
		At(Ground, 2);
		// Two frames on the ground set the run speed of 2 along z.
		Assert.Equal(2f, Body.velocity.z);
		Touch(Ground);
		Assert.True(Body.velocity.y > 3 && Body.velocity.z > 1);
		Assert.Equal(1, JumpSounds);

		// The avatar runs toward +z from 0.4, so a wall at 0.25 is behind it.
		GameObject behind = Wall(0.25f);
		Body.velocity = Vector3.down;
		Touch(Air);
		Assert.True(Body.velocity.y > 3);
		Assert.Equal(2, JumpSounds);

		// From a wall in front it jumps away from it.
		behind.SetActive(false);
		Wall(0.7f);
		Body.velocity = Vector3.down;
		Touch(Air);
		Assert.True(Body.velocity.y > 3 && Body.velocity.z < -1);
		Assert.Equal(3, JumpSounds);
	}

	[Fact]
	public void NoJumpInTheOpenAirAWallBehindHoldsTheFallAndAWallCloseInFrontTurnsTheRunner()
	{
		Play();
		Body.velocity = Vector3.down;
		Touch(Air);
		// A touch in open air leaves the set velocity of −1 untouched and plays no sound.
		Assert.Equal(-1f, Body.velocity.y);
		Assert.Equal(0, JumpSounds);

		GameObject behind = Wall(0.25f);
		Body.velocity = new Vector3(0, -1, 2);
		At(Air);
		// A wall behind stops the forward speed and lights exactly one puff.
		Assert.Equal(0f, Body.velocity.z);
		Assert.Single(Puffs());
		behind.SetActive(false);

		// 0.25 ahead it is against the wall; 0.03 ahead it turns.
		Wall(0.7f);
		At(Air);
		Assert.True(Tpc.m_FaceAgainstWall);
		Assert.Equal(1f, Avatar.transform.forward.z);
		At(new Vector3(0.017f, 0.45f, 0.62f));
		Assert.Equal(-1f, Avatar.transform.forward.z, 3);

		// A giant does not turn at a brick near the middle, only at the sides.
		Tpc.BecomeGiant();
		Wall(0.55f);
		At(new Vector3(0.017f, 0.45f, 0.62f));
		Assert.Equal(-1f, Avatar.transform.forward.z, 3);
		Wall(-1.3f, 0.3f);
		At(new Vector3(0.017f, 0.45f, -1.05f));
		Assert.Equal(1f, Avatar.transform.forward.z, 3);
	}

	[Fact]
	public void AStuckRunnerIsLiftedAStepAndAFallBelowItsFloorIsUndone()
	{
		Play();
		ClimbTo(3);
		Assert.Equal(3, Root.Game.GetFloor());
		Avatar.transform.position = new Vector3(0.017f, 9.25f, 0.214f);
		// Held at one position, 16 frames change nothing. The 17th lifts it 0.5 and moves it 0.1
		// forward.
		EngineLoop.Run(16);
		Assert.Equal(9.25f, Avatar.transform.position.y);
		EngineLoop.Frame();
		Assert.Equal(9.75f, Avatar.transform.position.y, 3);
		Assert.Equal(0.314f, Avatar.transform.position.z, 3);
		// By the checkpoint room's door the steps are 0.2.
		Avatar.transform.position = new Vector3(0.017f, 9.25f, 1.5f);
		EngineLoop.Run(17);
		Assert.Equal(9.55f, Avatar.transform.position.y, 3);

		// At 8.5 it counts as floor 2 and is left alone. At 8.3 it is taken as fallen and put back
		// at 9.15.
		Avatar.transform.position = new Vector3(0.017f, 8.5f, 0.214f);
		EngineLoop.Frame();
		Assert.Equal(8.5f, Avatar.transform.position.y);
		Assert.Equal(2, Root.Game.GetFloor());
		Avatar.transform.position = new Vector3(0.017f, 8.3f, 0.214f);
		EngineLoop.Frame();
		Assert.Equal(9.15f, Avatar.transform.position.y, 3);
	}

	[Fact]
	public void TheCameraFollowsTheRowAndTiltsAtMost15DegreesFromThePoseAtTheStart()
	{
		// The acceleration at launch is the reference pose. The later change is measured from it
		// and capped at 15°.
		Input.acceleration = new Vector3(0, -1, -1);
		Play();
		Vector3 row15 = new Vector3(0.017f, 9.5f, 0.214f);
		At(row15, 150);
		Assert.Equal(10f, Cam.position.y, 2);
		Assert.Equal(0f, Cam.rotation.eulerAngles.x, 2);
		Assert.Equal(0.1f, Cam.position.z, 3);

		Input.acceleration = new Vector3(0, -1, 0);
		At(row15 + new Vector3(0, 0, 1.5f), 150);
		Assert.Equal(15f, Cam.rotation.eulerAngles.x, 2);
		Assert.Equal(11.5f, Cam.position.y, 2);
		Assert.Equal(3.1f, Cam.position.z, 3);
	}

	[Fact]
	public void ClimbingAddsFloorsAheadRecyclesThoseBehindNumbersThemAndMovesTheCheckpointRoom()
	{
		Play();
		ClimbTo(10);
		// At floor 10, twenty rows from Floor_45 to Floor_64 exist, with level labels 9 to 12.
		Assert.Equal(Enumerable.Range(45, 20).Select(n => "Floor_" + n), Named("Floor_"));
		Assert.Equal(new[] { "9", "10", "11", "12" }, Object.FindObjectsOfType<Text>().Where(t => t.name == "LvlText").OrderBy(t => t.transform.position.y).Select(t => t.text));
		// The checkpoint room sits at 3 × 10 = 30, then at 60 by floor 20.
		Assert.Equal(30f, GameObject.Find("CheckPointRoom").transform.position.y, 3);
		ClimbTo(20);
		Assert.Equal(60f, GameObject.Find("CheckPointRoom").transform.position.y, 3);
	}

	[Fact]
	public void PlatformsComeFromSmallPoolsAndTheirUpPassesSwitchOffBelowTheRunner()
	{
		Play();
		HashSet<GameObject> seen = new HashSet<GameObject>();
		for (int f = 1; f <= 30; f++)
		{
			ClimbTo(f);
			// Gathering platform objects over 30 floors shows how many distinct pooled ones were
			// used.
			seen.UnionWith(Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("UFZBlockSmallLP")).Select(t => t.gameObject));
		}
		// About 150 platforms were laid: at most 17 of length 15 and 21 of length 26 exist.
		Assert.InRange(seen.Count(p => p.name.Contains("_15")), 10, 17);
		Assert.InRange(seen.Count(p => p.name.Contains("_26")), 10, 21);

		// 88.2 / 0.6 = 147, so the avatar is in row 147, below floor 30, which starts at row 150.
		// The up passes of rows 147 to 150 switch off.
		Avatar.transform.position = new Vector3(0.017f, 88.2f, 0.214f);
		EngineLoop.Frame();
		Assert.Equal(new[] { "Floor_147", "Floor_148", "Floor_149", "Floor_150" }, Object.FindObjectsOfType<BoxCollider>().Where(c => c.gameObject.tag == "UpPass" && !c.enabled).Select(c => c.transform.parent.parent.name).OrderBy(n => n));
		// The safety net put it back on floor 30: they are on again.
		EngineLoop.Frame();
		Assert.DoesNotContain(Object.FindObjectsOfType<BoxCollider>(), c => c.gameObject.tag == "UpPass" && !c.enabled);
	}

	[Fact]
	public void ALowFrameRateTurnsOffRealTimeShadows()
	{
		Launch();
		Light light = GameObject.Find("Light").GetComponent<Light>();
		Gui.ClickStartEndlessModeNormal();
		// There are 300 frames at 0.02 s first. Then, at 0.3 s per frame, 10 frames (3 s) still
		// keep soft shadows.
		Hold(300);
		EngineLoop.Step = 0.3f;
		try
		{
			// The mean over every quarter second counts: a short stall is not enough.
			Hold(10);
			Assert.Equal(LightShadows.Soft, light.shadows);
			RunUntil(() => light.shadows == LightShadows.None);
		}
		finally
		{
			EngineLoop.Step = 0.02f;
		}
	}

	[Fact]
	public void ShadowsStayOnForTheFirstTwentyTicks()
	{
		Gui = Scene.Build();
		Light light = GameObject.Find("Light").GetComponent<Light>();
		EngineLoop.Step = 0.3f;
		try
		{
			// At 0.3 s per frame, 21 frames keep soft shadows and the 22nd turns them off.
			EngineLoop.Run(21);
			Assert.Equal(LightShadows.Soft, light.shadows);
			EngineLoop.Frame();
			Assert.Equal(LightShadows.None, light.shadows);
		}
		finally
		{
			EngineLoop.Step = 0.02f;
		}
	}

	[Fact]
	public void TheLevelUpEffectSpawnsUiParticlesAtItsRateThatLastTheirLife()
	{
		Play();
		ClimbTo(12);
		Gui.ClickQuit();
		Gui.ClickBackToMenu();
		// After the first frame there is one particle. Forty-five frames later 8 to 10 exist and
		// the first is still alive; 10 more frames and it is gone. Its life therefore ends between
		// 0.92 and 1.12 s.
		EngineLoop.Frame();
		Image first = Parts().Single();
		EngineLoop.Run(45);
		Assert.InRange(Parts().Length, 8, 10);
		Assert.Contains(first, Parts());
		EngineLoop.Run(10);
		Assert.True(first == null);

		// Once the XP menu has shown the level up, the main menu removes the effect's particles.
		Image[] shown = Parts();
		Gui.ShowXPMEnu();
		Gui.ClickBackToMenu();
		EngineLoop.Frame();
		Assert.All(shown, p => Assert.True(p == null));
	}

	[Fact]
	public void JumpPuffsComeFromAHundredCloudsAndShrinkAwayWithinASecond()
	{
		Play();
		JumpParticuleScript[] pool = Object.FindObjectsOfType<JumpParticuleScript>();
		Assert.Equal(100, pool.Length);
		for (int i = 0; i < 25; i++)
		{
			Touch(Ground);
			JumpParticuleScript[] lit = Puffs();
			Assert.Equal(5, lit.Length);
			Assert.All(lit, p => Assert.InRange(p.transform.localScale.x, 0.05f, 0.1f));
			// Fifty frames, 1 s, must shrink each lit puff below 0.002.
			At(Ground, 50);
			Assert.All(lit, p => Assert.True(p.transform.localScale.x < 0.002f));
		}
		// Twenty-five jumps of 5 puffs make 125, more than the 100 in the pool. The same objects
		// afterwards show that puffs are reused, not created.
		Assert.Equal(pool.OrderBy(p => p.GetHashCode()), Object.FindObjectsOfType<JumpParticuleScript>().OrderBy(p => p.GetHashCode()));
	}
}
