/*
 * Builds a vertical tower of floors and keeps extending it as the avatar climbs. Each floor is an
 * empty GameObject placed at y = index * 0.6 and filled with walls, cube rows, small platforms,
 * cannons, coins, bonus bricks and back tiles, then kept in Levels from bottom to top. Floors come
 * in blocks of five: the first floor of each block reseeds Random from the level seed plus the
 * block number and picks one of five cube rows, and the other four get one small platform each.
 * Start builds the first ten floors, Update adds five more and removes low ones each time the
 * avatar reaches a new block, and ResetLevel clears everything and reruns Start. Most pieces come
 * from per-kind lists that reuse their oldest entry once a cap is passed, and RecycleLevelObjects
 * detaches a floor's children before the floor is destroyed so those entries stay usable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class FloorZ : MonoBehaviour
{
	/// <summary>
	/// Floors in the order they were added, which is bottom to top; RemoveLvlAtPos and
	/// DeactivateUpPassForLvl rely on index 0 being the lowest floor.
	/// </summary>
	List<GameObject> Levels;

	/// <summary>
	/// One list per prefab kind, holding pieces in the order they were last handed out. The Get and
	/// add methods take index 0 once a list passes that kind's cap, place it, and append it again
	/// at the end.
	/// </summary>
	List<GameObject> L_UFZSide15;
	List<GameObject> L_UFZSide15open;
	List<GameObject> L_UFZBase13;
	List<GameObject> L_UFZBlock;
	List<GameObject> L_UFZCanon;
	List<GameObject> L_UFZCoin;
	List<GameObject> L_UFZBonus;
	List<GameObject> L_UFZBackTile;
	List<GameObject> L_UFZSmallBlock15;
	List<GameObject> L_UFZSmallBlock26;
	public List<GameObject> L_Bullets;
	List<GameObject> L_FloorNB;
	/// <summary>
	/// Objects queued for removal; Update detaches, deactivates and relayers every entry each
	/// frame.
	/// </summary>
	public List<GameObject> L_ToDeactivate;

	/// <summary>
	/// Index of the most recently added floor; Update compares it with the avatar's block to decide
	/// when to build five more.
	/// </summary>
	public int HighestLvl;
	public float Scale_Coef = 1.0f;

	GameObject CPRoom;

	int idx;
	/// <summary>
	/// Start index of the last block Update handled; -1 lets block 0 trigger the first add and
	/// remove step.
	/// </summary>
	int lastBlockCheck = -1;

	/// <summary>
	/// Cannon threshold: addFloorAtLvl lowers it by 0.1 per floor, and ReplaceSideBlockWithCanon
	/// places a cannon when a 0 to 100 roll beats it, using at least 50.
	/// </summary>
	float difficultyValue = 100f;

	Color CurrentColor;
	Color FGColor;

	/// <summary>
	/// Background hue, kept between 0.42 and 0.57; ColorUp gives the direction
	/// GetNextBackGroundColor is drifting in.
	/// </summary>
	float H = 0.42f;
	bool ColorUp = true;

	/// <summary>
	/// Material shared by line pieces of one floor; addFloorAtLvl sets ResetFloorLineMat for every
	/// floor, so the next AddLineColorToObject call makes a fresh one.
	/// </summary>
	Material FloorLineMat;
	bool ResetFloorLineMat = true;

	/// <summary>
	/// Position of the floor being built inside its block, from 0 for the block's first floor to 4
	/// for its last.
	/// </summary>
	int FloorIdInBlock = 0;

	/// <summary>
	/// Vertex colour array for back tiles, sized once from the tile mesh and refilled with
	/// CurrentColor for each floor.
	/// </summary>
	Color[] currentBTcolors = null;

	int themeId = 1;

	/// <summary>
	/// True for the five floors of a block whose first floor index is a multiple of 50, where the
	/// checkpoint room is attached.
	/// </summary>
	bool isInCPAccessBlock = false;

	bool goingUp = false;

	/// <summary>
	/// Finger hint animation value, moved by one unit per second between about 0 and 0.5; goingUp
	/// gives the direction.
	/// </summary>
	float FingerVal = 1f;

	/// <summary>
	/// Creates all piece lists empty; Start runs it only on its first call, so the lists survive
	/// ResetLevel.
	/// </summary>
	private void initPools()
	{
		L_UFZSide15 = new List<GameObject>();
		L_UFZSide15open = new List<GameObject>();
		L_UFZBase13 = new List<GameObject>();
		L_UFZBlock = new List<GameObject>();
		L_UFZCanon = new List<GameObject>();
		L_UFZCoin = new List<GameObject>();
		L_UFZBonus = new List<GameObject>();
		L_UFZBackTile = new List<GameObject>();
		L_UFZSmallBlock15 = new List<GameObject>();
		L_UFZSmallBlock26 = new List<GameObject>();
		L_ToDeactivate = new List<GameObject>();
		L_Bullets = new List<GameObject>();
		L_FloorNB = new List<GameObject>();
	}
	void Start()
	{
		// CPRoom doubles as a first-run flag: on later calls from ResetLevel the lists, the room
		// reference and its 25 back tiles are kept.
		if (CPRoom == null)
		{
			initPools();

			CPRoom = GameObject.Find("CheckPointRoom");

			addCPRoomBackTilesOnLine(CPRoom.transform);
		}

		// Reset so that Update treats the next block it sees as new.
		HighestLvl = 0;

		lastBlockCheck = -1;


		// Starting cannon threshold lowered by 0.5 per stored floor: a stored value of 20 gives
		// 100 - 20 * 5 * 0.1 = 90. addFloorAtLvl(0) sets it back to 100, so this value only
		// matters when building starts above floor 0.
		difficultyValue = 100f - (PlayerPrefs.GetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR) * 5f * 0.1f);

		HighestLvl = 0;

		if (Levels == null)
			Levels = new List<GameObject>();

		// add levels
		if (GameRoot.Instance.Game.isEndlessNormal)
		{
			// Starts from the later of the stored start floor and the checkpoint, clamped at 0.
			// These count blocks, so multiplying by 5 gives a floor index: checkpoint 3 gives
			// floor 15, floors 15 to 24 are built and the avatar is lifted by 15 * 0.6 = 9.
			float lvl = PlayerPrefs.GetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR);
			if (lvl < PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT))
				lvl = PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT);

			if (lvl < 0)
				lvl = 0;

			lvl = lvl * 5;

			for (int i = 0; i < 10; i++)
				addFloorAtLvl(i + lvl);

			GameRoot.Instance.Avatar.GetComponent<ThirdPersonController>().transform.position += new Vector3(0, lvl * 0.6f, 0);
		}
		else
		{
			// normal
			for (int i = 0; i < 10; i++)
				addFloorAtLvl(i);
		}
	}

	/// <summary>
	/// Rebuilds the tower from scratch with a new seed: floors are emptied and destroyed, bullets
	/// removed, the avatar put back at the start, then Start builds the first floors again.
	/// </summary>
	public void ResetLevel(int seed)
	{
		GameRoot.Instance.Game.LevelSeed = seed;

		while (Levels.Count > 0)
		{
			// Must run before Destroy; otherwise listed pieces would be destroyed along with the
			// floor while still held for reuse.
			RecycleLevelObjects(Levels[0]);

			Destroy(Levels[0]);
			Levels.RemoveAt(0);
		}

		foreach (BulletScript bullet in FindObjectsOfType<BulletScript>())
		{
			bullet.RemoveFromScene();
		}

		// position avatar
		GameRoot.Instance.Avatar.transform.position = new Vector3(.017f, 0.178f, 0.214f);
		GameRoot.Instance.Avatar.transform.rotation = Quaternion.Euler(0, 0, 0);
		GameRoot.Instance.Avatar.GetComponent<ThirdPersonController>().ResetAvatar();

		Random.seed = seed;

		// Called directly; because CPRoom is already set it skips list creation and builds again
		// from HighestLvl 0.
		Start();

		GameRoot.Instance.GUI.ShowInGameInterface();
	}

	/// <summary>
	/// Disables colliders on every UpPass-tagged descendant of floors whose height is at least lvl
	/// and below the player's highest position. lvl is a height in world units compared with the
	/// floor's y, not a floor index. The loop stops at the first floor above that position, relying
	/// on Levels being ordered bottom to top.
	/// </summary>
	public void DeactivateUpPassForLvl(float lvl)
	{
		foreach(GameObject floor in Levels)
		{
			if (floor.transform.localPosition.y >= lvl)
			{
				if (floor.transform.localPosition.y < GameRoot.Instance.PlayerHighestPos)
				{
					foreach (Transform block in floor.GetComponentsInChildren<Transform>())
					{
						if (block.gameObject.tag == "UpPass")
						{
							block.gameObject.GetComponent<Collider>().enabled = false;
						}
					}
				}
			}
			if (floor.transform.localPosition.y > GameRoot.Instance.PlayerHighestPos)
				break;
		}
	}

	/// <summary>
	/// Re-enables UpPass colliders on every floor below height lvl, scanning all floors with no
	/// early stop.
	/// </summary>
	public void ReactivateUpPassForLvl(float lvl)
	{
		foreach (GameObject floor in Levels)
		{
			if (floor.transform.localPosition.y < lvl)
			{
				foreach (Transform block in floor.GetComponentsInChildren<Transform>())
				{
					if (block.gameObject.tag == "UpPass")
					{
						block.gameObject.GetComponent<Collider>().enabled = true;
					}
				}
			}
		}
	}

	//---------------------------------------------------------- BONUS FUNCTIONS
	public void addGemGiantInFloor(GameObject Floor)
	{
		GameObject BonusObj;
		// Each call instantiates a new copy. Bonus items are not kept in any list, so
		// RecycleLevelObjects only detaches and deactivates them.
		BonusObj = Instantiate(Resources.Load("Giant")) as GameObject;
		BonusObj.transform.SetParent(Floor.transform);
		BonusObj.transform.localScale = Vector3.one * 0.2f;
		BonusObj.transform.rotation = Quaternion.Euler(30, 0, 0);
		BonusObj.transform.position = Vector3.zero;

		// The cast truncates the draw to a slot from 0 to 11, placed at z = -1.1 + slot * 0.2,
		// which spans -1.1 to 1.1; slot 5 gives z = -0.1. The other bonus methods use the same
		// slots.
		float fpos = (int)Random.Range(0, 11.9f);

		BonusObj.transform.localPosition = new Vector3(0, 0.31f, -1.1f + fpos * 0.2f);
	}
	public void addGemSuperManInFloor(GameObject Floor)
	{
		GameObject BonusObj;
		BonusObj = Instantiate(Resources.Load("SMAN")) as GameObject;
		BonusObj.transform.SetParent(Floor.transform);
		BonusObj.transform.localScale = Vector3.one * 0.2f;
		BonusObj.transform.rotation = Quaternion.Euler(90, 90, 0);
		BonusObj.transform.position = Vector3.zero;

		float fpos = (int)Random.Range(0, 11.9f);

		BonusObj.transform.localPosition = new Vector3(0, 0.31f, -1.1f + fpos * 0.2f);
	}
	public void addMagnetInFloor(GameObject Floor)
	{
		GameObject BonusObj;
		BonusObj = Instantiate(Resources.Load("Magnet")) as GameObject;
		BonusObj.transform.SetParent(Floor.transform);
		BonusObj.transform.localScale = Vector3.one * 0.25f;
		BonusObj.transform.rotation = Quaternion.Euler(90, 0, 270);
		BonusObj.transform.position = Vector3.zero;

		float fpos = (int)Random.Range(0, 11.9f);

		BonusObj.transform.localPosition = new Vector3(0, 0.31f, -1.1f + fpos * 0.2f);
	}
	public void addTopHatInFloor(GameObject Floor)
	{
		GameObject BonusObj;
		BonusObj = Instantiate(Resources.Load("TopHatMonocle")) as GameObject;
		BonusObj.transform.SetParent(Floor.transform);
		BonusObj.transform.localScale = Vector3.one * 0.2f;
		BonusObj.transform.rotation = Quaternion.Euler(0, 0, 0);
		BonusObj.transform.position = Vector3.zero;

		float fpos = (int)Random.Range(0, 11.9f);
		BonusObj.transform.localPosition = new Vector3(0, 0.31f, -1.1f + fpos * 0.2f);
	}
	public void addShieldInFloor(GameObject Floor)
	{
		GameObject BonusObj;
		BonusObj = Instantiate(Resources.Load("Shield")) as GameObject;
		BonusObj.transform.SetParent(Floor.transform);
		BonusObj.transform.localScale = Vector3.one * 0.2f;
		BonusObj.transform.rotation = Quaternion.Euler(90, 90, 0);
		BonusObj.transform.position = Vector3.zero;

		float fpos = (int)Random.Range(0, 11.9f);
		BonusObj.transform.localPosition = new Vector3(0, 0.31f, -1.1f + fpos * 0.2f);
	}
	public void addClockInFloor(GameObject Floor)
	{
		GameObject BonusObj;
		BonusObj = Instantiate(Resources.Load("Clock")) as GameObject;
		BonusObj.transform.SetParent(Floor.transform);
		BonusObj.transform.localScale = new Vector3(0.2f, 0.4f, 0.2f);
		BonusObj.transform.rotation = Quaternion.Euler(90, 90, 0);
		BonusObj.transform.position = Vector3.zero;
		float fpos = (int)Random.Range(0, 11.9f);
		BonusObj.transform.localPosition = new Vector3(0, 0.31f, -1.1f + fpos * 0.2f);
	}
	// ---------------------------------------------------------- COIN FUNCTIONS
	public void addCoinInFloor(GameObject Floor, float min, float max)
	{
		// Swaps a reversed range and clamps it to 0 to 10.9. That allows at most 10 coins for the
		// 12 slots, so the slot search below always finds a free one.
		if (min > max)
		{
			float t = max;
			max = min;
			min = t;
		}
		if (min < 0)
			min = 0;
		if (max > 10.9f)
			max = 10.9f;

		float n = Random.Range(min, max);

		// The count is the truncated draw; addFloorAtLvl passes 0 and 3.9, which gives 0 to 3
		// coins.
		int coinNumber = (int)n;

		int[] oldPos = new int[coinNumber];

		for (int i = 0; i < coinNumber; i++)
			oldPos[i] = -1;

		for (int i = 0; i < coinNumber; i++)
		{
			GameObject coin;
			// Below 200 coins a new one is made; after that the oldest listed coin is taken and
			// moved to this floor.
			if (L_UFZCoin.Count < 200)
				coin = Instantiate(Resources.Load("Coin")) as GameObject;
			else
			{
				coin = L_UFZCoin[0];
				L_UFZCoin.RemoveAt(0);
			}

			coin.transform.SetParent(Floor.transform);
			coin.transform.localScale = new Vector3(0.015f, 0.03f, 0.015f);
			coin.transform.position = Vector3.zero;
			coin.transform.rotation = Quaternion.Euler(new Vector3(90, 90, 0));

			int coinPos = -1;
			bool taken = true;
			// Redraws the slot until it differs from the slots of every coin already placed on
			// this floor.
			while (taken)
			{
				taken = false;
				coinPos = (int)Random.Range(0, 11.9f);
				for (int ii = 0; ii < i; ii++)
					if (oldPos[ii] == coinPos)
					{
						taken = true;
						break;
					}
			}
			oldPos[i] = coinPos;


			// Same slot spacing as the bonus items but lower: slot 0 is z = -1.1, slot 11 is z =
			// 1.1.
			coin.transform.localPosition = new Vector3(0, 0.21f, -1.1f + coinPos * 0.2f);

			coin.SetActive(true);

			// Appending moves the coin to the back, so reuse cycles through coins oldest first.
			L_UFZCoin.Insert(L_UFZCoin.Count, coin);
		}

	}
	// ---------------------------------------------------------- BONUS BRICK FUNCTIONS
	void AddBonusBrickInFloor(GameObject Floor)
	{
		GameObject BBrick;

		// Makes new bricks until 13 exist, then reuses the oldest.
		if (L_UFZBonus.Count < 13)
			BBrick = Instantiate(Resources.Load("BonusBrick")) as GameObject;
		else
		{
			BBrick = L_UFZBonus[0];
			L_UFZBonus.RemoveAt(0);
		}

		BBrick.transform.SetParent(Floor.transform);
		BBrick.SetActive(true);
		BBrick.transform.localScale = Vector3.one * 0.2f;
		BBrick.transform.position = Vector3.zero;

		// The truncated draw gives z = -0.9 + slot * 0.2; slot 4 gives z = -0.1, inside the edge
		// cubes at plus or minus 1.2.
		float fpos = (int)Random.Range(0, 10f);

		BBrick.transform.localPosition = new Vector3(0, 0.3f, -0.9f + fpos * 0.2f);

		// Set on every use, so a reused brick always starts on HardBrick.
		BBrick.layer = LayerMask.NameToLayer("HardBrick");

		L_UFZBonus.Insert(L_UFZBonus.Count, BBrick);
	}

	// ---------------------------------------------------------- LEVEL INIT FUNCTIONS
	Color GetNextBackGroundColor()
	{
		// Returns the colour for the current hue, then steps the hue by 0.005 to 0.01 toward the
		// end it is heading for, turning back at 0.42 and 0.57. From 0.565 going up, a step of
		// 0.008 gives 0.573, which is clamped to 0.57 and reversed. addFloorAtLvl ignores the
		// return value and reads CurrentColor instead.
		CurrentColor = Color.HSVToRGB(H, 0.8f, 0.45f);

		if (ColorUp)
		{
			H += Random.Range(0.005f, 0.01f);

			if (H > 0.57f)
			{
				H = 0.57f;
				ColorUp = false;
			}
		}
		else
		{
			H -= Random.Range(0.005f, 0.01f);

			if (H < 0.42f)
			{
				H = 0.42f;
				ColorUp = true;
			}
		}

		return (CurrentColor);
	}

	/// <summary>
	/// The first call after ResetFloorLineMat takes this object's own renderer material, tints it
	/// with FGColor and keeps it. Later objects on the same floor get that same material.
	/// </summary>
	void AddLineColorToObject(GameObject OldObj)
	{
		if (ResetFloorLineMat || FloorLineMat == null)
		{
			FloorLineMat = OldObj.GetComponent<MeshRenderer>().material;
			FloorLineMat.SetColor("_Color", FGColor);
			ResetFloorLineMat = false;
		}

		OldObj.GetComponent<MeshRenderer>().material = FloorLineMat;
	}

	/// <summary>
	/// Rolls once per side. A roll above max(difficulty, 50) places a cannon at z = -1.4 turned 90
	/// degrees, or at z = 1.4 turned -90 degrees. With difficulty 85 each side has about a 15%
	/// chance; the floor of 50 caps it at about 50%.
	/// </summary>
	void ReplaceSideBlockWithCanon(GameObject floor, float difficulty)
	{
		// -90
		for (int i = 0; i < 2; i++)
		{
			float f = Random.Range(0f, 100f);
			if (f > Mathf.Max(difficulty, 50))
			{
				if (i == 0)
					GetUFZCanon(floor.transform, new Vector3(0.01f, .4f, -1.4f), 90f);
				else
					GetUFZCanon(floor.transform, new Vector3(0.01f, .4f, 1.4f), -90f);

			}
		}

	}


	/// <summary>
	/// Base piece for the first floor. A listed piece is reused whenever one exists, so this list
	/// never holds more than one piece.
	/// </summary>
	GameObject GetUFZBase13(Transform parent, Vector3 pos)
	{
		GameObject OldObj;

		if (L_UFZBase13.Count > 0)
		{
			OldObj = L_UFZBase13[0];
			L_UFZBase13.RemoveAt(0);
		}
		else
			OldObj = Instantiate(Resources.Load("1_1/UFZBlock_13H")) as GameObject;

		OldObj.transform.SetParent(parent);

		OldObj.transform.localScale = Vector3.one * 0.1f;
		OldObj.transform.localPosition = pos;
		OldObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));

		OldObj.SetActive(true);

		L_UFZBase13.Insert(L_UFZBase13.Count, OldObj);

		return (OldObj);
	}
	/// <summary>
	/// Side wall piece. The open variant beside the checkpoint room is reused as soon as one
	/// exists; the closed variant is reused only once more than 8 are listed.
	/// </summary>
	GameObject GetUFZSide15(Transform parent, Vector3 pos, bool open)
	{
		GameObject OldObj;

		if (open)
		{
			if (L_UFZSide15open.Count > 0)
			{
				OldObj = L_UFZSide15open[0];
				L_UFZSide15open.RemoveAt(0);
			}
			else
			{
				OldObj = Instantiate(Resources.Load("1_1/UFZBlock_15open")) as GameObject;
			}
		}
		else
		{
			if (L_UFZSide15.Count > 8)
			{
				OldObj = L_UFZSide15[0];
				L_UFZSide15.RemoveAt(0);
			}
			else
				OldObj = Instantiate(Resources.Load("1_1/UFZBlock_15")) as GameObject;
		}

		OldObj.transform.SetParent(parent);

		OldObj.transform.localScale = Vector3.one * 0.1f;
		OldObj.transform.localPosition = pos;
		OldObj.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 90));

		OldObj.SetActive(true);
		if (open)
			L_UFZSide15open.Insert(L_UFZSide15open.Count, OldObj);
		else
			L_UFZSide15.Insert(L_UFZSide15.Count, OldObj);

		return (OldObj);
	}
	/// <summary>
	/// Row cube used by addLineTypeToFloor; new cubes are made until more than 55 are listed.
	/// </summary>
	GameObject GetUFZBlock(Transform parent, Vector3 pos)
	{
		GameObject OldObj;

		if (L_UFZBlock.Count > 55)
		{
			OldObj = L_UFZBlock[0];
			L_UFZBlock.RemoveAt(0);
		}
		else
			OldObj = Instantiate(Resources.Load("1_1/UFZBlock")) as GameObject;

		OldObj.transform.SetParent(parent);

		OldObj.transform.localScale = Vector3.one * 0.1f;
		OldObj.transform.localPosition = pos;
		OldObj.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));


		OldObj.SetActive(true);

		L_UFZBlock.Insert(L_UFZBlock.Count, OldObj);

		return (OldObj);
	}

	/// <summary>
	/// Cannon piece, reused once more than 64 are listed. Its position is set in world space, which
	/// works because floors are filled while still at the origin and are moved to their height only
	/// at the end of addFloorAtLvl.
	/// </summary>
	GameObject GetUFZCanon(Transform parent, Vector3 pos, float R)
	{
		GameObject OldObj;

		if (L_UFZCanon.Count > 64)
		{
			OldObj = L_UFZCanon[0];
			L_UFZCanon.RemoveAt(0);
		}
		else
			OldObj = Instantiate(Resources.Load("Canon")) as GameObject;

		OldObj.transform.SetParent(parent);

		OldObj.transform.position = pos;
		OldObj.transform.rotation = Quaternion.Euler(new Vector3(0, R, 0));
		OldObj.transform.localScale = new Vector3(0.23f, 0.21f, 0.2f);
		// Layer and tag are reset on every use, so a reused cannon starts like a new one.
		OldObj.layer = LayerMask.NameToLayer("HardBrick");
		OldObj.tag = "Untagged";

		OldObj.SetActive(true);

		L_UFZCanon.Insert(L_UFZCanon.Count, OldObj);

		return (OldObj);
	}
	/// <summary>
	/// Small platform of kind 15 or 26; any other type returns null without touching the lists. Its
	/// BoxCollider is always turned off.
	/// </summary>
	GameObject GetUFZSmallBlock(Transform parent, Vector3 pos, int type, bool moving)
	{
		GameObject OldObj;
		if (type == 15)
		{
			if (L_UFZSmallBlock15.Count > 16)
			{
				OldObj = L_UFZSmallBlock15[0];
				L_UFZSmallBlock15.RemoveAt(0);
			}
			else
				OldObj = Instantiate(Resources.Load("1_1/UFZBlockSmallLP_15")) as GameObject;
		}
		else
		{
			if (type == 26)
			{
				if (L_UFZSmallBlock26.Count > 20)
				{
					OldObj = L_UFZSmallBlock26[0];
					L_UFZSmallBlock26.RemoveAt(0);
				}
				else
					OldObj = Instantiate(Resources.Load("1_1/UFZBlockSmallLP_26")) as GameObject;
			}
			else
				return (null);
		}

		OldObj.transform.SetParent(parent);

		OldObj.transform.localScale = Vector3.one * 0.05f;
		OldObj.transform.localPosition = pos + new Vector3(0, -0.005f, 0);
		OldObj.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));



		OldObj.GetComponent<BoxCollider>().enabled = false;
		MovingPartScript MPS = OldObj.GetComponent<MovingPartScript>();
		// A reused piece may still carry a MovingPartScript from its last floor. A moving piece
		// keeps an existing script with its old settings, or gets a new one sweeping z from -0.45
		// to 0.65. A still piece has the script removed.
		if (moving)
		{
			if (MPS != null)
			{

			}
			else
			{
				MPS = OldObj.AddComponent<MovingPartScript>();
				MPS.Minz = -0.45f;
				MPS.Maxz = 0.65f;
				MPS.speed = 1f;
				MPS.StartToRight = true;
			}
		}
		else
		{
			if (MPS != null)
			{
				Destroy(MPS);
			}

		}

		OldObj.SetActive(true);

		if (type == 15)
			L_UFZSmallBlock15.Insert(L_UFZSmallBlock15.Count, OldObj);
		else
			if (type == 26)
			L_UFZSmallBlock26.Insert(L_UFZSmallBlock26.Count, OldObj);

		return (OldObj);
	}



	// ---------------------------------------------------------- ADDITIONAL OBJECTS FUNCTIONS
	private void addUFZFloorNumber(Transform parent, float lvl)
	{
		GameObject OldObj;

		// Label blocks are reused once more than 4 are listed.
		if (L_FloorNB.Count > 4)
		{
			OldObj = L_FloorNB[0];
			L_FloorNB.RemoveAt(0);
		}
		else
			OldObj = Instantiate(Resources.Load("LvlTextBlock")) as GameObject;

		OldObj.transform.SetParent(parent);

		OldObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		OldObj.transform.position = Vector3.zero;
		OldObj.transform.localPosition = new Vector3(-0.05f, -1.3f, 0.1f);
		OldObj.transform.rotation = Quaternion.Euler(0, 270, 0);
		// The cast applies to lvl before the division, so this shows the block number; it is
		// called for the last floor of each block, so floor 24 shows 4.
		OldObj.GetComponentInChildren<Text>().text = "" + (int)lvl / 5;

		OldObj.SetActive(true);

		L_FloorNB.Insert(L_FloorNB.Count, OldObj);
	}
	/// <summary>
	/// Has AvaTiles create the finger hint tiles and, if the circle exists, hangs both tiles on the
	/// given floor for Update to animate.
	/// </summary>
	void addUFZTileFinger(Transform parent)
	{
		GameRoot.Instance.AvaTiles.CreateFingerTiles();

		if (GameRoot.Instance.AvaTiles.TileCircle != null)
		{
			GameRoot.Instance.AvaTiles.TileCircle.transform.SetParent(parent);
			GameRoot.Instance.AvaTiles.TileFinger.transform.SetParent(parent);
			GameRoot.Instance.AvaTiles.TileCircle.transform.position = Vector3.zero;
			GameRoot.Instance.AvaTiles.TileCircle.transform.localPosition = new Vector3(0, -0.5f, -0.068f);
			GameRoot.Instance.AvaTiles.TileFinger.transform.localPosition = new Vector3(0, -0.9f, 0);
			GameRoot.Instance.AvaTiles.TileFinger.transform.rotation = Quaternion.Euler(90, 90, 0);
		}
	}
	/// <summary>
	/// Builds a floor's row. Types 0 to 4 are cube rows used on a block's first floor; types 5 to 7
	/// are single small platforms. Cubes are 0.2 apart along z between edges at -1.2 and 1.2. Only
	/// the platform types return their piece; cube rows and unknown types return null.
	/// </summary>
	GameObject addLineTypeToFloor(int type, GameObject floor)
	{
		if (type == 0)
		{
			// linetype = 0 , Side
			for (int i = 0; i < 8; i++)
			{
				GetUFZBlock(floor.transform, new Vector3(0, 0, 1.2f - (i * 0.2f)));
			}
			GetUFZBlock(floor.transform, new Vector3(0, 0, -1.2f));

		}
		else if (type == 1)
		{
			// linetype = 1 , Side
			for (int i = 0; i < 8; i++)
			{
				GetUFZBlock(floor.transform, new Vector3(0, 0, -1.2f + (i * 0.2f)));
			}
			GetUFZBlock(floor.transform, new Vector3(0, 0, 1.2f));
		}
		else if (type == 2)
		{
			// linetype = 2 , Side
			for (int i = 0; i < 3; i++)
			{
				GetUFZBlock(floor.transform, new Vector3(0, 0, -0.2f + (i * 0.2f)));
			}
			GetUFZBlock(floor.transform, new Vector3(0, 0, -1.2f));
			GetUFZBlock(floor.transform, new Vector3(0, 0, 1.2f));
		}
		else if (type == 3)
		{
			// linetype = 3 , TopSide
			for (int i = 0; i < 3; i++)
			{
				GetUFZBlock(floor.transform, new Vector3(0, 0, -0.2f + (i * 0.2f)));
			}
			for (int i = 0; i < 2; i++)
			{
				GetUFZBlock(floor.transform, new Vector3(0, 0.2f + (i * 0.2f), 0));
			}
			GetUFZBlock(floor.transform, new Vector3(0, 0, -1.2f));
			GetUFZBlock(floor.transform, new Vector3(0, 0, 1.2f));

		}
		else if (type == 4)
		{
			// linetype = 4 , 2Side/Gap
			GetUFZBlock(floor.transform, new Vector3(0, 0, -1.2f));
			GetUFZBlock(floor.transform, new Vector3(0, 0, 1.2f));
		}
		else if (type == 5)
		{
			// linetype = 5 , SmallLPBlock 26
			return (GetUFZSmallBlock(floor.transform, new Vector3(0.02f, 0.05f, 0), 26, false));
		}
		else if (type == 6)
		{
			// linetype = 6 , SmallLPBlock 15
			return (GetUFZSmallBlock(floor.transform, new Vector3(0.02f, 0.05f, 0), 15, false));
		}
		else if (type == 7)
		{
			// linetype = 7 , moving SmallLPBlock 15
			return (GetUFZSmallBlock(floor.transform, new Vector3(0.02f, 0.05f, 0), 15, true));
		}

		return (null);
	}

	void setBackTileColor(GameObject BTile)
	{
		// currentBTcolors is sized from the back tile prefab's vertex count, matching the tiles it
		// is applied to here.
		BTile.GetComponent<MeshFilter>().mesh.colors = currentBTcolors;
	}

	/// <summary>
	/// Paints every vertex of the object's mesh with FGColor.
	/// </summary>
	void setFrontColorTo(GameObject Obj)
	{
		MeshFilter MeshF = Obj.GetComponent<MeshFilter>();
		Color[] cs = new Color[MeshF.mesh.vertices.Length];
		for (int i = 0; i < cs.Length; i++)
		{
			cs[i] = FGColor;
		}
		Obj.GetComponent<MeshFilter>().mesh.colors = cs;
	}

	/// <summary>
	/// Fills the checkpoint room with a 5 by 5 wall of back tiles, 0.6 apart like the floors. Each
	/// row is named with its index so addFloorAtLvl can colour row n to match floor n of a
	/// checkpoint block.
	/// </summary>
	void addCPRoomBackTilesOnLine(Transform parent)
	{
		for (int z = 0; z < 5; z++)
		{
			for (int i = 0; i < 5; i++)
			{
				GameObject TileBack = Instantiate(Resources.Load("1_1/UFZTileBack")) as GameObject;
				TileBack.transform.SetParent(parent);
				TileBack.transform.localScale = Vector3.one * 0.6f;
				TileBack.transform.localPosition = new Vector3(-0.1f, .3f + z * 0.6f, -1.2f + i * 0.6f);
				TileBack.transform.rotation = Quaternion.Euler(new Vector3(90, 0, -90));

				TileBack.name = "CPRoomBack" + z;
			}
		}
	}

	/// <summary>
	/// Five back tiles per floor, 0.6 apart from z = -1.2 to 1.2, all in the current background
	/// colour.
	/// </summary>
	void addBackTilesOnLine(float lvl, Transform parent)
	{
		// First call only: a temporary tile is made to read the mesh's vertex count, then
		// destroyed.
		if (currentBTcolors == null)
		{
			GameObject TileBack2 = Instantiate(Resources.Load("1_1/UFZTileBack")) as GameObject;

			MeshFilter MeshF = TileBack2.GetComponent<MeshFilter>();
			currentBTcolors = new Color[MeshF.mesh.vertices.Length];
			Destroy(TileBack2);
			TileBack2 = null;
		}

		for (int i = 0; i < currentBTcolors.Length; i++)
		{
			currentBTcolors[i] = CurrentColor;
		}

		for (int i = 0; i < 5; i++)
		{
			GameObject TileBack;
			// New tiles are made until 105 exist; after that the oldest listed tile is moved here.
			if (L_UFZBackTile.Count < 105)
				TileBack = Instantiate(Resources.Load("1_1/UFZTileBack")) as GameObject;
			else
			{
				TileBack = L_UFZBackTile[0];
				L_UFZBackTile.RemoveAt(0);
			}

			TileBack.transform.SetParent(parent);
			TileBack.transform.localScale = Vector3.one * 0.6f;
			TileBack.transform.localPosition = new Vector3(-0.1f, .3f, -1.2f + i * 0.6f);
			TileBack.transform.rotation = Quaternion.Euler(new Vector3(90, 0, -90));
			setBackTileColor(TileBack);

			TileBack.SetActive(true);

			L_UFZBackTile.Insert(L_UFZBackTile.Count, TileBack);
		}
	}

	/// <summary>
	/// Builds one floor at index lvl and appends it to Levels. It relies on being called with
	/// consecutive indices, because the in-block position, colour drift and HighestLvl carry over
	/// from call to call.
	/// </summary>
	void addFloorAtLvl(float lvl)
	{

		// The threshold restarts at 100 on floor 0 and drops 0.1 per floor, so floor 200, built
		// from 0, gets 80.
		if (lvl == 0)
			difficultyValue = 100f;
		else
		{
			difficultyValue -= 0.1f;

		}

		ResetFloorLineMat = true;

		FloorIdInBlock++;
		lvl = (int)lvl;

		float linetype = 5f;
		// Block start: resets the in-block counter, cycles themeId through 1 to 3, and reseeds
		// Random from the level seed plus the block number so this block's draws follow from the
		// seed. Floor 35 with seed 7 seeds Random with 14.
		if ((int)lvl % 5 == 0)
		{
			FloorIdInBlock = 0;

			themeId++;
			if (themeId > 3) themeId = 1;

			Random.seed = GameRoot.Instance.Game.LevelSeed + (((int)lvl) / 5);

			// The truncated draw gives cube row type 0 to 4; the other floors get 5 to 7 below.
			linetype = (int)Random.Range(0f, 4.99f);

			// Every tenth block (floors 0, 50, 100 and so on) opens into the checkpoint room; the
			// flag stays set for that block's other four floors.
			if ((int)lvl % 50 == 0)
				isInCPAccessBlock = true;
			else
				isInCPAccessBlock = false;
		}
		else
		{
			linetype = Random.Range(0f, 2.99f) + 5;
		}

		GameObject floor = new GameObject();
		floor.name = "Floor_" + (int)lvl;

		GameObject BlockUno = null;

		// Side walls stand only on a block's first floor, at z = plus or minus 1.4. In checkpoint
		// blocks the right wall is the open variant, and the room is moved beside that floor.
		if (FloorIdInBlock == 0)
		{
			GetUFZSide15(floor.transform, new Vector3(0, 1.4f, -1.4f), false);

			if (isInCPAccessBlock)
			{
				GetUFZSide15(floor.transform, new Vector3(0, 1.4f, 1.4f), true);
				CPRoom.transform.position = new Vector3(0, lvl * 0.6f, 3.1f);
			}
			else
				GetUFZSide15(floor.transform, new Vector3(0, 1.4f, 1.4f), false);

			//  first floor
			if ((lvl == 0) || (Levels.Count == 0))
			{
				GetUFZBase13(floor.transform, Vector3.zero);

				addUFZTileFinger(floor.transform);
			}
			else
			{
				// Other block starts get a kind-26 platform as well as the random cube row;
				// BlockUno holds the platform.
				BlockUno = GetUFZSmallBlock(floor.transform, new Vector3(0.02f, 0.05f, 0), 26, false);
				addLineTypeToFloor((int)linetype, floor);
			}
		}
		else
		{
			BlockUno = addLineTypeToFloor((int)linetype, floor);

			// Floors 1 to 3 of a block get a bonus brick with about a 67% chance.
			if (FloorIdInBlock > 0 && FloorIdInBlock < 4)
				if (Random.Range(0f, 100f) > 33f)
					AddBonusBrickInFloor(floor);

			// fdist is the block number modulo 10. Example: lvl 65 gives block 13, 13 / 10f = 1.3,
			// minus 1 = 0.3, times 10 = about 3, so cannons are allowed. Blocks ending in 0, 5 or
			// 9 get no cannons, because the float result only approximates the integer remainder.
			int block = ((int)lvl / 5);
			float fdist = block / 10f;
			fdist = fdist - (block / 10);
			fdist = fdist * 10;

			// Cannons appear only on floors 1 to 4 of a block and only when fdist falls in these
			// bands; the threshold passed is 10 below difficultyValue.
			if ((fdist >= 0.8 && fdist <= 4.2) || (fdist >= 6.8 && fdist <= 9.2))
			{
				ReplaceSideBlockWithCanon(floor, difficultyValue - 10);
			}

		}

		addCoinInFloor(floor, 0, 3.9f);

		// Advances the hue for this floor; the back tiles and FGColor below use the resulting
		// CurrentColor.
		GetNextBackGroundColor();
		addBackTilesOnLine(lvl, floor.transform);

		// FGColor keeps the background hue at saturation 0.6 and value 0.8, and is recomputed only
		// when the floor got a small platform.
		if (BlockUno != null)
		{
			float bgh = 1;
			float bgs = 1;
			float bgv = 1;
			Color.RGBToHSV(CurrentColor, out bgh, out bgs, out bgv);
			FGColor = Color.HSVToRGB(bgh, 0.6f, 0.8f);
		}
		if (isInCPAccessBlock)
		{
			// Colours the checkpoint room row named for this floor's in-block index with the same
			// colours as the floor's back tiles.
			foreach (Transform block in CPRoom.GetComponentsInChildren<Transform>())
			{
				if (block.gameObject.name == "CPRoomBack" + FloorIdInBlock)
				{
					setBackTileColor(block.gameObject);
				}
			}
		}

		// The last floor of each block carries the block number label.
		if (FloorIdInBlock == 4)
		{
			addUFZFloorNumber(floor.transform, lvl);
		}

		// The floor moves to its height only after all children are placed, so pieces positioned
		// in world space near the origin end up at the right place on it.
		floor.transform.localScale = Vector3.one;
		floor.transform.position = Vector3.zero;
		floor.transform.localPosition = new Vector3(0, lvl * 0.6f, 0.1f);

		Levels.Add(floor);

		HighestLvl = (int)lvl;
	}

	/// <summary>
	/// Only sets FGColor from the current background hue at saturation and value 0.9; its other
	/// branch is empty.
	/// </summary>
	void OldaddFloorAtLvl(float lvl)
	{
		float bgh = 1;
		float bgs = 1;
		float bgv = 1;
		Color.RGBToHSV(CurrentColor, out bgh, out bgs, out bgv);
		FGColor = Color.HSVToRGB(bgh, 0.9f, 0.9f);

		if (FloorIdInBlock == 0)
		{
		}
	}


	// ---------------------------------------------------------- RECYCLE FUNCTIONS
	void RecycleLevelObjects(GameObject Lvl)
	{
		// GetComponentsInChildren returns the floor itself and every descendant. Only direct
		// children pass the parent check, so grandchildren travel with their parent. Children
		// tagged NoRec stay and are destroyed with the floor; the rest are detached and
		// deactivated so the lists can place them again.
		foreach (Transform Child in Lvl.GetComponentsInChildren<Transform>())
		{
			 
			if (Child.gameObject.transform.parent == Lvl.transform)
			{
				if (Child.gameObject.tag != "NoRec")
				{
					Child.gameObject.transform.SetParent(null);
					Child.gameObject.SetActive(false);

				}
			}
		}
	}

	/// <summary>
	/// Removes the lowest floor if its index is below lvl and reports whether it did, so
	/// RemoveLvlUpTo can repeat the call.
	/// </summary>
	bool RemoveLvlAtPos(int lvl)
	{
		if (Levels.Count > 0)
		{
			// The cast applies to the height before the division, so the index comes from the
			// truncated height; floor 10 at y = 6 gives 6 / 0.6 = 10.
			if (lvl > ((int)Levels[0].transform.localPosition.y / 0.6f))
			{
				RecycleLevelObjects(Levels[0]);

				Destroy(Levels[0]);
				Levels.RemoveAt(0);

				return (true);
			}
		}

		return (false);
	}

	/// <summary>
	/// Removes floors from the bottom until the lowest one is no longer below lvl or none remain.
	/// </summary>
	void RemoveLvlUpTo(int lvl)
	{
		while (RemoveLvlAtPos(lvl))
		{ }
	}


	/// <summary>
	/// Each frame this clears queued objects, animates the finger hint, and once per new block
	/// builds floors ahead and removes floors behind.
	/// </summary>
	void Update()
	{

		while (L_ToDeactivate.Count > 0)
		{
			L_ToDeactivate[0].transform.SetParent(null);
			L_ToDeactivate[0].SetActive(false);

			L_ToDeactivate[0].layer = LayerMask.NameToLayer("HardBrick");


			L_ToDeactivate.RemoveAt(0);
		}


		if (GameRoot.Instance.AvaTiles.TileFinger != null)
		{
			if (GameRoot.Instance.GUI.InGameInterfaceActive)
			{
				// FingerVal rises until it passes 0.5, then falls until it passes below 0. While
				// it rises the circle shrinks from 0.5 to 0; while it falls the circle is hidden.
				// The finger follows FingerVal along x the whole time.
				if (goingUp)
				{
					FingerVal += Time.deltaTime;
					if (FingerVal > 0.5f)
						goingUp = false;
				}
				else
				{
					FingerVal -= Time.deltaTime;
					if (FingerVal < 0f)
						goingUp = true;
				}

				if (goingUp)
				{
					GameRoot.Instance.AvaTiles.TileCircle.transform.localScale = Vector3.one * (0.5f - FingerVal);
				}
				else
					GameRoot.Instance.AvaTiles.TileCircle.transform.localScale = Vector3.one * 0f;

				GameRoot.Instance.AvaTiles.TileFinger.transform.localPosition = new Vector3(FingerVal, -0.9f, 0);
			}
			else
			{
				// Outside the in-game interface the circle is scaled to zero and the finger is
				// parked far away at -500.
				GameRoot.Instance.AvaTiles.TileCircle.transform.localScale = Vector3.zero;
				GameRoot.Instance.AvaTiles.TileFinger.transform.localPosition = Vector3.one * -500;
			}
		}

		Vector3 PlayerPos = GameRoot.Instance.Avatar.transform.position;


		// Rounds the player's floor index down to a multiple of five, so new floors are added and
		// old ones removed at most once per five-floor block. Example: y = 7.5 gives 7.5 / 0.6 =
		// 12.5, then 12.5 / 5 = 2.5, truncated to 2, so blockLvl = 10.
		int blockLvl = 5 * (int)(PlayerPos.y / 0.6f / 5);
		if (blockLvl > lastBlockCheck)
		{
			// add new levels
			if (blockLvl > HighestLvl - 10)
			{
				int bs = HighestLvl + 1;

				for (int i = bs; i < bs + 5; i++)
				{
					addFloorAtLvl(i);
				}
			}


			// rmv old
			RemoveLvlUpTo(blockLvl - 6);

			// Only a higher block triggers this step, so falling back never rebuilds or removes
			// floors.
			lastBlockCheck = blockLvl;

		}

	}
}
