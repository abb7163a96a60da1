using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's state and rules: the mode, the run's floor and coins, the daily contest's saved
/// progress and countdown, XP and levels, and the bonus durations. Saved values use the keys of GC.
/// </summary>
public class GameData : MonoBehaviour
{
	// Each floor not counted before gives this much XP.
	private const int XP_PER_FLOOR = 10;
	// Need for the first level up; each level up raises the need by XP_NEED_STEP.
	private const int FIRST_XP_NEED = 100;
	private const int XP_NEED_STEP = 50;
	private const int SKILL_POINTS_PER_LVL = 2;
	public const int CHECKPOINT_COST = 200;

	public int LevelSeed;

	public List<float> GraphRes = new List<float>();

	public int prevPlayerAtFloor;
	public int nextPlayerAtFloor;

	public bool isEndlessNormal;
	public bool isEndlessRelax;

	private int Floor;
	private int RunHighest;
	private int Coins;
	private int DieAt;

	private bool TimeSynced;
	private float ContestEndAt;
	private bool TimesUpSent;

	void Awake()
	{
		if (PlayerPrefs.GetInt(GC.PLAYER_XP_NEXTLVL) <= 0)
		{
			PlayerPrefs.SetInt(GC.PLAYER_XP_NEXTLVL, FIRST_XP_NEED);
		}
		LevelSeed = PlayerPrefs.GetInt(GC.DAILYCONTESTS_SEED);
	}

	public void StartEndlessNormal()
	{
		isEndlessNormal = true;
		isEndlessRelax = false;
		// The contest's tower is built from its id, and its coins carry over between runs.
		LevelSeed = PlayerPrefs.GetInt(GC.DAILYCONTESTS_SEED);
		Coins = PlayerPrefs.GetInt(GC.DAILYCONTESTS_COINS);
		NewRun();
	}

	/// <summary>
	/// LevelSeed is left to FloorZ.ResetLevel, which builds the relax tower from its own seed.
	/// </summary>
	public void StartEndlessRelax()
	{
		isEndlessNormal = false;
		isEndlessRelax = true;
		Coins = 0;
		NewRun();
	}

	public void restart()
	{
		// Not isEndlessNormal, which the contest's end clears.
		if (isEndlessRelax)
		{
			StartEndlessRelax();
		}
		else
		{
			StartEndlessNormal();
		}
	}

	private void NewRun()
	{
		Floor = 0;
		RunHighest = 0;
		PlayerPrefs.SetInt(GC.NBGAMES, PlayerPrefs.GetInt(GC.NBGAMES) + 1);
	}

	/// <summary>
	/// Called each physics step. The contest's best floor is saved only while the HUD shows, so
	/// the avatar moving behind the menus changes nothing.
	/// </summary>
	public void UpdateFloor(int floor)
	{
		Floor = floor;
		if (floor > RunHighest)
		{
			RunHighest = floor;
		}
		if (isEndlessNormal && Singleton<GameRoot>.Instance.GUI.InGameInterfaceActive && floor > PlayerPrefs.GetInt(GC.DAILYCONTESTS_FLOOR))
		{
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_FLOOR, floor);
		}
	}

	public int GetFloor()
	{
		return Floor;
	}

	public void IncreaseCoins()
	{
		Coins++;
		SaveContestCoins();
	}

	public int CoinsAmount()
	{
		return Coins;
	}

	private void SaveContestCoins()
	{
		if (isEndlessNormal)
		{
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_COINS, Coins);
		}
	}

	/// <summary>
	/// GUIScript checks the coins first; the current floor becomes the checkpoint.
	/// </summary>
	public void BuyCheckPoint()
	{
		Coins -= CHECKPOINT_COST;
		SaveContestCoins();
		PlayerPrefs.SetInt(GC.DAILYCONTESTS_CHECKPOINT, Floor);
	}

	public void UpdateDieAt(int floor)
	{
		DieAt = floor;
	}

	public int GetDieAt()
	{
		return DieAt;
	}

	/// <summary>
	/// Kept in a contest game only, so an upload answered after the contest's end changes nothing.
	/// </summary>
	public void UpdateLatestKnownRank(int rank)
	{
		if (isEndlessNormal)
		{
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_RANK, rank);
		}
	}

	/// <summary>
	/// A contest id other than the saved one starts a new contest: its saved progress goes back
	/// to 0. A relax game keeps its own seed.
	/// </summary>
	public void UpdateLevelSeed(int contestId)
	{
		if (contestId != PlayerPrefs.GetInt(GC.DAILYCONTESTS_SEED))
		{
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_SEED, contestId);
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_FLOOR, 0);
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_COINS, 0);
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_RANK, 0);
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_CHECKPOINT, 0);
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_COUNTEDXP, 0);
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR, 0);
			if (isEndlessNormal)
			{
				Coins = 0;
			}
		}
		if (!isEndlessRelax)
		{
			LevelSeed = contestId;
		}
	}

	/// <summary>
	/// The contest's time left, counted down from now on.
	/// </summary>
	public void SetSyncTime(int h, int m, int s)
	{
		ContestEndAt = Time.time + h * 3600 + m * 60 + s;
		TimeSynced = true;
		TimesUpSent = false;
	}

	private float TimeLeft()
	{
		if (!TimeSynced)
		{
			return 0;
		}
		return Mathf.Max(0, ContestEndAt - Time.time);
	}

	private string TimeLeftText()
	{
		TextLanguage TXT = Singleton<GameRoot>.Instance.TXT;
		int s = (int)TimeLeft();
		return (s / 3600) + TXT.getTextFor(TextLN_Index.TX_TIME_H) + " " + (s / 60 % 60).ToString("00") + TXT.getTextFor(TextLN_Index.TX_TIME_M) + " " + (s % 60).ToString("00") + TXT.getTextFor(TextLN_Index.TX_TIME_S);
	}

	private int CurrentRank()
	{
		// GUIScript reads 0 as training.
		if (isEndlessNormal)
		{
			return PlayerPrefs.GetInt(GC.DAILYCONTESTS_RANK);
		}
		return 0;
	}

	void Update()
	{
		Singleton<GameRoot>.Instance.GUI.UpdateFloorTimeCoins(Floor, TimeLeftText(), Coins, CurrentRank());

		// Once per synced countdown: the contest game still running ends, and the server is
		// checked for the next contest. Its run's height is no longer uploaded (NetAPI uploads
		// while isEndlessNormal is set), until a game of the next contest starts.
		if (TimeSynced && !TimesUpSent && TimeLeft() <= 0)
		{
			TimesUpSent = true;
			if (isEndlessNormal && Singleton<GameRoot>.Instance.GUI.InGameInterfaceActive)
			{
				GameEnded(false);
			}
			isEndlessNormal = false;
			Singleton<GameRoot>.Instance.NET.TimesUp();
		}
	}

	/// <summary>
	/// Ends the run: 0 when the avatar died, 1 when the contest's time ran out.
	/// </summary>
	public void GameEnded(bool died)
	{
		int xp = CountRunXP();
		Singleton<GameRoot>.Instance.GUI.ShowEndMenu(died ? 0 : 1, xp, CurrentRank(), Floor);
	}

	/// <summary>
	/// The pause menu: Resume goes on with the same run.
	/// </summary>
	public void GameQuit()
	{
		int xp = CountRunXP();
		Singleton<GameRoot>.Instance.GUI.ShowEndMenu(2, xp, CurrentRank(), Floor);
	}

	/// <summary>
	/// XP for the floors above those already counted: the contest's counted floors, or the relax
	/// best.
	/// </summary>
	private int CountRunXP()
	{
		int floors;
		if (isEndlessNormal)
		{
			int best = PlayerPrefs.GetInt(GC.DAILYCONTESTS_FLOOR);
			floors = best - PlayerPrefs.GetInt(GC.DAILYCONTESTS_COUNTEDXP);
			if (floors > 0)
			{
				PlayerPrefs.SetInt(GC.DAILYCONTESTS_COUNTEDXP, best);
			}
		}
		else
		{
			floors = RunHighest - PlayerPrefs.GetInt(GC.GAME_ENDLESS_RELAX_HIGHEST);
			if (floors > 0)
			{
				PlayerPrefs.SetInt(GC.GAME_ENDLESS_RELAX_HIGHEST, RunHighest);
			}
		}
		if (floors <= 0)
		{
			return 0;
		}
		int xp = floors * XP_PER_FLOOR;
		AddXP(xp);
		return xp;
	}

	public void giveXPRewardForAd(int xp)
	{
		AddXP(xp);
	}

	/// <summary>
	/// Reaching the need raises the level, gives skill points and flags the level-up effect for
	/// the menus; the rest of the XP carries over.
	/// </summary>
	private void AddXP(int xp)
	{
		int pxp = PlayerPrefs.GetInt(GC.PLAYER_XP) + xp;
		int need = PlayerPrefs.GetInt(GC.PLAYER_XP_NEXTLVL);
		if (need <= 0)
		{
			need = FIRST_XP_NEED;
		}
		while (pxp >= need)
		{
			pxp -= need;
			need += XP_NEED_STEP;
			PlayerPrefs.SetInt(GC.PLAYER_LVL, PlayerPrefs.GetInt(GC.PLAYER_LVL) + 1);
			PlayerPrefs.SetInt(GC.BONUS_SKILL_POINTS, PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS) + SKILL_POINTS_PER_LVL);
			PlayerPrefs.SetInt(GC.INFO_NEW_LVL_UP, 1);
		}
		PlayerPrefs.SetInt(GC.PLAYER_XP, pxp);
		PlayerPrefs.SetInt(GC.PLAYER_XP_NEXTLVL, need);
	}

	/// <summary>
	/// Seconds a bonus lasts at an upgrade level: 5 at level 0, 1.5 more for each level.
	/// </summary>
	public float GetBonusDurationForLVL(int lvl)
	{
		return 5.0f + lvl * 1.5f;
	}

	public float BonusGiantDuration
	{
		get { return GetBonusDurationForLVL(PlayerPrefs.GetInt(GC.BONUS_GIANT_LVL)); }
	}

	public float BonusSuperManDuration
	{
		get { return GetBonusDurationForLVL(PlayerPrefs.GetInt(GC.BONUS_SUPERMAN_LVL)); }
	}

	public float BonusMagnetDuration
	{
		get { return GetBonusDurationForLVL(PlayerPrefs.GetInt(GC.BONUS_MAGNET_LVL)); }
	}

	public float BonusShieldDuration
	{
		get { return GetBonusDurationForLVL(PlayerPrefs.GetInt(GC.BONUS_SHIELD_LVL)); }
	}

	// The top hat is the money bonus.
	public float BonusMoneyDuration
	{
		get { return GetBonusDurationForLVL(PlayerPrefs.GetInt(GC.BONUS_MONEY_LVL)); }
	}

	/// <summary>
	/// Saves progress, in case the system ends the app while it is in the background.
	/// </summary>
	public void GoingToBackground()
	{
		PlayerPrefs.Save();
	}
}
