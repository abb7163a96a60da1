/*
 * Gives the avatar coins, bonus-brick drops, power-ups and cannon bullets, and checks what each
 * does. PickUp calls FloorZ's add…InFloor method by reflection so that a power-up lands on the
 * avatar's floor, then reports a contact with it. NextShot and InvincibleSince wait on
 * Flz.L_Bullets and Tpc.Invincible. Timings assume 0.02 s frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Coins, bonus bricks, power-ups and cannons.
/// </summary>
public class PickupTests : GameTest
{
	static Collider Body { get { return Avatar.GetComponent<CapsuleCollider>(); } }

	/// <summary>
	/// True while the IGICX2 text is enabled, which the tests read as double coins.
	/// </summary>
	static bool CoinsX2 { get { return GameObject.Find("IGICX2").GetComponent<Text>().enabled; } }

	static GameObject Nearest(string name)
	{
		// Returns the clone of that name closest to the avatar, or null when none exists.
		return Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").OrderBy(t => Vector3.Distance(t.position, Avatar.transform.position)).Select(t => t.gameObject).FirstOrDefault();
	}

	/// <summary>
	/// FloorZ lays a power-up on the avatar's floor, as a bonus brick does, and the avatar touches
	/// it.
	/// </summary>
	static void PickUp(string bonus)
	{
		// The floor is picked from the height in 0.6 rows: 30.178 / 0.6 = 50.3, which gives
		// Floor_50. The drop is read as that floor's last child. A bonus with no matching method
		// makes GetMethod return null, and Invoke then throws.
		EngineLoop.Frame();
		GameObject floor = GameObject.Find("Floor_" + (int)(Avatar.transform.position.y / 0.6f));
		typeof(FloorZ).GetMethod("add" + bonus + "InFloor").Invoke(Root.Flz, new object[] { floor });
		Collider drop = floor.transform.GetChild(floor.transform.childCount - 1).GetComponent<Collider>();
		EngineLoop.Frame();
		EngineLoop.Contact(Body, drop);
	}

	/// <summary>
	/// The next bullet a cannon fires.
	/// </summary>
	static GameObject NextShot()
	{
		int n = Root.Flz.L_Bullets.Count;
		// Waits up to 400 frames for the bullet list to grow and returns the newest bullet.
		RunUntil(() => Root.Flz.L_Bullets.Count > n, 400);
		return Root.Flz.L_Bullets.Last();
	}

	/// <summary>
	/// Seconds from then until the avatar is no longer invincible.
	/// </summary>
	static float InvincibleSince(float from)
	{
		// Waits up to 1000 frames, which is 20 s.
		RunUntil(() => !Tpc.Invincible(), 1000);
		return Time.time - from;
	}

	[Fact]
	public void CoinsCountOnContactTwiceWithTheTopHatAndTheMagnetPullsThemIn()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		// One coin counts 1. With the top hat the next one counts 2, making 3.
		Assert.True(Program.Contact("Coin"));
		Hold(15);
		Assert.Equal("coins: 1", TextOf("IGICoins"));
		PickUp("TopHat");
		Assert.True(CoinsX2);
		Program.Contact("Coin");
		Assert.Equal(3, Root.Game.CoinsAmount());

		PickUp("Magnet");
		Assert.True(Tpc.MagnetArea.activeInHierarchy);
		GameObject coin = Nearest("Coin");
		// Contact with the magnet area pulls the coin more than 0.1 closer within 5 frames without
		// counting it.
		EngineLoop.Contact(Tpc.MagnetArea.GetComponent<Collider>(), coin.GetComponent<Collider>());
		float far = Vector3.Distance(coin.transform.position, Avatar.transform.position);
		Hold(5);
		Assert.True(Vector3.Distance(coin.transform.position, Avatar.transform.position) < far - 0.1f);
		Assert.Equal(3, Root.Game.CoinsAmount());
		// A pooled coin put back on a floor is no longer pulled.
		coin.SetActive(false);
		coin.SetActive(true);
		Vector3 at = coin.transform.position;
		Hold(5);
		Assert.Equal(at, coin.transform.position);
	}

	[Fact]
	public void ABonusBrickHitFromBelowSpinsThenDropsOnItsFloorAndLeavesIt()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		GameObject brick = Nearest("BonusBrick");
		Transform floor = brick.transform.parent;
		// The day's tower decides what the nearest brick rolled; its drop lands on its floor.
		string bonus = brick.GetComponentInChildren<BonusBlockScript>().GetBonusType();
		// Giant and SuperMan drops are Gem scripts. "Giant" looks for GemGiantScript, and "Shield"
		// for ShieldScript.
		string drop = (bonus == "Giant" || bonus == "SuperMan" ? "Gem" + bonus : bonus) + "Script";
		System.Func<int> drops = () => floor.GetComponentsInChildren<MonoBehaviour>().Count(m => m.GetType().Name == drop);
		int before = drops();
		// Standing 0.4 below the brick counts as a hit from below; 0.2 below does not, as the
		// shield test shows.
		Avatar.transform.position = brick.transform.position - new Vector3(0, 0.4f, 0);
		Assert.True(Program.Contact("BonusBrick"));
		Hold(1);
		GameObject star = Nearest("StarPartSystem");
		Assert.NotNull(star);
		// After 31 frames the spin leaves the inner scale between 0.3 and 0.5. By 39 frames the
		// brick is off and unparented and its drop is on the floor. The star is gone by 104.
		Hold(30);
		Assert.InRange(brick.transform.GetChild(0).localScale.x, 0.3f, 0.5f);
		Hold(8);
		Assert.False(brick.activeInHierarchy);
		Assert.Null(brick.transform.parent);
		Assert.True(drops() > before);
		Hold(65);
		Assert.True(star == null);
	}

	[Fact]
	public void BonusBricksRollAShieldOnlyInTheContestAndAreHitOnceFromBelow()
	{
		Launch();
		Gui.ClickStartEndlessModeRelax();
		// A new brick rolls once, so half of them drop coins.
		GameObject[] fresh = Enumerable.Range(0, 400).Select(i => Object.Instantiate(Resources.Load("BonusBrick")) as GameObject).ToArray();
		EngineLoop.Frame();
		// Accepting 150 to 250 out of 400 allows for chance around 200.
		Assert.InRange(fresh.Count(b => b.GetComponentInChildren<BonusBlockScript>().GetBonusType() == "Coin"), 150, 250);
		foreach (GameObject b in fresh)
		{
			Object.Destroy(b);
		}
		GameObject brick = Object.Instantiate(Resources.Load("BonusBrick")) as GameObject;
		for (int contest = 0; contest < 2; contest++)
		{
			if (contest == 1)
			{
				Object.Destroy(brick);
				Gui.ClickQuit();
				Gui.ClickBackToMenu();
				Gui.ClickStartEndlessModeNormal();
				Hold(1);
				brick = Nearest("BonusBrick");
			}
			BonusBlockScript block = brick.GetComponentInChildren<BonusBlockScript>();
			// A pooled brick rolls again each time it is put back on a floor.
			for (int i = 0; i < 200 && block.GetBonusType() != "Shield"; i++)
			{
				brick.SetActive(false);
				brick.SetActive(true);
			}
			// In 200 re-rolls relax must never give a shield, while the contest must.
			Assert.Equal(contest == 1, block.GetBonusType() == "Shield");
		}
		Transform floor = brick.transform.parent;
		// Level with the avatar it is not hit; once hit it cannot be hit again.
		Avatar.transform.position = brick.transform.position - new Vector3(0, 0.2f, 0);
		// This contact comes from level with the brick, so no star appears.
		Program.Contact("BonusBrick");
		Assert.Null(Nearest("StarPartSystem"));
		Avatar.transform.position += new Vector3(0, -0.2f, 0);
		Program.Contact("BonusBrick");
		// A second contact after the hit adds nothing: one star and one shield in all.
		EngineLoop.Contact(Body, brick.GetComponent<Collider>());
		Hold(40);
		Assert.Single(Object.FindObjectsOfType<StarPartScript>());
		Assert.Single(floor.GetComponentsInChildren<ShieldScript>());
	}

	[Fact]
	public void PowerUpsLastTheirUpgradedTimeMakeInvincibleAndGiantsBreakBricksAbove()
	{
		Launch();
		Gui.ShowXPMEnu();
		// Giant goes from level 0 to 1, which is 6.5 s. Shield level 2 gives 8 s.
		Gui.UpgradeBonusGiant();
		Gui.ClickBackToMenu();
		PlayerPrefs.SetInt("BShieldLVL", 2);
		Gui.ClickStartEndlessModeNormal();
		float t = Time.time;
		PickUp("GemGiant");
		Assert.True(Tpc.Invincible());
		Hold(40);
		// After 40 frames the giant has grown to 0.75 in height.
		Assert.Equal(0.75f, Avatar.transform.localScale.y, 3);
		// SuperMan is refused while the avatar is a giant, so no cape appears.
		PickUp("GemSuperMan");
		Assert.Null(GameObject.Find("Cape"));
		// A box above the giant breaks. A BrickPart spawns, and the box is queued in
		// L_ToDeactivate and turned off on the next frame.
		GameObject box = Box(Avatar.transform.position + Vector3.up * 0.5f, Vector3.one * 0.2f);
		EngineLoop.Contact(Body, box.GetComponent<Collider>());
		Assert.NotNull(Nearest("BrickPart"));
		Assert.Contains(box, Root.Flz.L_ToDeactivate);
		Hold(1);
		Assert.False(box.activeInHierarchy);
		// 6.5 s at level 1, the shrink back taking 0.8 s more.
		Assert.InRange(InvincibleSince(t), 7.25f, 7.4f);
		t = Time.time;
		PickUp("GemSuperMan");
		Assert.NotNull(GameObject.Find("Cape"));
		// A SuperMan taken after the giant ends does show the cape and lifts the avatar at over 3
		// upward.
		Hold(3);
		Assert.True(Avatar.GetComponent<Rigidbody>().velocity.y > 3);
		Assert.InRange(InvincibleSince(t), 5.15f, 5.3f);
		Assert.Null(GameObject.Find("Cape"));
		t = Time.time;
		PickUp("Shield");
		Assert.True(Tpc.Shield.activeInHierarchy);
		Assert.InRange(InvincibleSince(t), 7.95f, 8.1f);
	}

	[Fact]
	public void PowerUpRulesWhoTakesWhatAndWhenTheyEnd()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		// A giant removes the shield. While it lasts it refuses shield and magnet but still takes
		// the top hat.
		PickUp("Shield");
		PickUp("GemGiant");
		Assert.False(Tpc.Shield.activeInHierarchy);
		PickUp("Shield");
		PickUp("Magnet");
		Assert.False(Tpc.Shield.activeInHierarchy);
		Assert.False(Tpc.MagnetArea.activeInHierarchy);
		PickUp("TopHat");
		Assert.True(CoinsX2);
		// Only bricks above and near the middle break.
		GameObject low = Box(Avatar.transform.position - Vector3.up * 0.5f, Vector3.one * 0.2f);
		GameObject side = Box(Avatar.transform.position + new Vector3(0, 0.5f, 1.5f), Vector3.one * 0.2f);
		EngineLoop.Contact(Body, low.GetComponent<Collider>());
		EngineLoop.Contact(Body, side.GetComponent<Collider>());
		// Boxes below or 1.5 to the side are not broken. Once invincibility ends, a box above is
		// not broken either.
		Assert.Empty(Root.Flz.L_ToDeactivate);
		RunUntil(() => !Tpc.Invincible());
		EngineLoop.Contact(Body, Box(Avatar.transform.position + Vector3.up * 0.5f, Vector3.one * 0.2f).GetComponent<Collider>());
		Assert.Empty(Root.Flz.L_ToDeactivate);

		PickUp("Magnet");
		PickUp("TopHat");
		// The magnet is still on after 3 s and off after 6 s. The top hat, taken again at 3 s, is
		// still on at 6 s and off by 8.2 s.
		Hold(150);
		Assert.True(Tpc.MagnetArea.activeInHierarchy);
		// A second top hat restarts its time.
		PickUp("TopHat");
		Hold(150);
		Assert.False(Tpc.MagnetArea.activeInHierarchy);
		Assert.True(CoinsX2);
		Hold(110);
		Assert.False(CoinsX2);

		// A new run takes every power-up away.
		PickUp("Shield");
		PickUp("Magnet");
		Gui.ClickQuit();
		Gui.ClickRestart();
		Assert.False(Tpc.Shield.activeInHierarchy);
		Assert.False(Tpc.MagnetArea.activeInHierarchy);
	}

	[Fact]
	public void ACannonBulletKillsTheAvatarOrIsKnockedAwayWhenItIsInvincible()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		GameObject bullet = NextShot();
		Hold(80);
		PickUp("Shield");
		// With a shield, contact turns the bullet's collider off. The bullet is knocked more than
		// 0.3 away within 10 frames and turned off 45 frames later, with no death.
		EngineLoop.Contact(Body, bullet.GetComponent<Collider>());
		Hold(1);
		Assert.False(bullet.GetComponent<Collider>().enabled);
		Vector3 at = bullet.transform.position;
		Hold(10);
		Assert.True(Vector3.Distance(at, bullet.transform.position) > 0.3f);
		Hold(45);
		Assert.False(bullet.activeInHierarchy);
		Assert.Null(Nearest("DeathPartSystem"));

		RunUntil(() => !Tpc.Invincible());
		// Without invincibility the next bullet's contact kills, so death particles appear.
		EngineLoop.Contact(Body, NextShot().GetComponent<Collider>());
		Assert.NotNull(Nearest("DeathPartSystem"));
	}

	[Fact]
	public void CannonsFireOnTheirOwnTimerTowardTheTowerAndBulletsFlyThreeSeconds()
	{
		Launch();
		Gui.ClickStartEndlessModeNormal();
		// One on each wall, turned in two steps, so that its angle reads back with rounding.
		for (int side = -1; side <= 1; side += 2)
		{
			GameObject canon = Object.Instantiate(Resources.Load("Canon")) as GameObject;
			// A height of 1000 ± 1 keeps each cannon clear of the tower and of the other cannon's
			// bullets. The yaw ends at 15 − 90·side − 15: 90° for side −1 and −90° for side 1.
			canon.transform.position = new Vector3(0, 1000 + side, 1.4f * side);
			canon.transform.rotation = Quaternion.Euler(0, 15, 0);
			canon.transform.Rotate(0, -90 * side - 15, 0);
			float start = Time.time, dead = 0;
			System.Collections.Generic.List<float> shots = new System.Collections.Generic.List<float>();
			GameObject bullet = null;
			RunUntil(() =>
			{
				// Bullets within 0.5 of the cannon's height belong to it. Each rise in their count
				// is a new shot, and the first bullet is followed until it goes off.
				GameObject[] mine = Root.Flz.L_Bullets.Where(b => Mathf.Abs(b.transform.position.y - canon.transform.position.y) < 0.5f).ToArray();
				if (mine.Length > shots.Count)
				{
					shots.Add(Time.time);
					bullet = mine[0];
				}
				if (dead == 0 && bullet != null && !bullet.activeInHierarchy)
				{
					dead = Time.time;
				}
				return shots.Count > 1 && dead > 0;
			}, 1000);
			// The first shot comes within 1.5 to 7.55 s. The next follows after the same delay to
			// within 0.03 s, so the timer repeats its first interval.
			Assert.InRange(shots[0] - start, 1.5f, 7.55f);
			Assert.InRange(shots[1] - shots[0] - (shots[0] - start), -0.03f, 0.03f);
			// It waits 1.5 s in the cannon, then flies 3 s toward the middle; each wait may end a
			// frame late.
			Assert.InRange(dead - shots[0], 4.45f, 4.57f);
			// The bullet ends 3 to 3.3 from the cannon's z, toward the middle.
			Assert.InRange(side * (canon.transform.position.z - bullet.transform.position.z), 3f, 3.3f);
		}
	}
}
