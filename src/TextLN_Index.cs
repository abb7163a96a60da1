/*
 * Names each position in the TextLN string tables, so callers pass TX_ constants to
 * TextLanguage.getTextFor instead of raw numbers. The values run without gaps from 0 to 66, and
 * every language array must hold its strings in exactly this order. A table shorter than an index
 * returns an empty string for it through getText's bounds check.
 */
using UnityEngine;

public static class TextLN_Index {


	
	public const int TX_LVL = 0;
	public const int TX_XP = 1;
	public const int TX_DAILYCONTEST = 2;
	public const int TX_TIMELEFT = 3;
	public const int TX_NOTRANKED = 4;
	public const int TX_YOURRANK = 5;
	public const int TX_CURRENTFLOOR = 6;
	public const int TX_GO = 7;
	public const int TX_LATESTRESULT = 8;
	public const int TX_PLAYERS = 9;
	public const int TX_PROGRESS = 10;
	public const int TX_YOURGLOBALRANKVSOTHERS = 11;
	public const int TX_ELITE = 12;
	public const int TX_PRO = 13;
	public const int TX_AVERAGE = 14;
	public const int TX_NOOB = 15;
	public const int TX_CREDITS = 16;
	public const int TX_SKILLPOINTS = 17;
	public const int TX_GIANT = 18;
	public const int TX_SUPERMAN = 19;
	public const int TX_MONEY = 20;
	public const int TX_MAGNET = 21;
	public const int TX_SHIELD = 22;
	public const int TX_DURATION = 23;
	public const int TX_SEC = 24;
	public const int TX_UPGRADE = 25;
	public const int TX_POINT = 26;
	public const int TX_POINTS = 27;
	public const int TX_WATCHANAD = 28;
	public const int TX_MAXEDOUT = 29;
	public const int TX_GET = 30;
	public const int TX_WATCH = 31;
	public const int TX_MUSIC = 32;
	public const int TX_RATETHEGAME = 33;
	public const int TX_FOLLOWMEONTWITTER = 34;
	public const int TX_UNLOCKCHECKPOINT = 35;
	public const int TX_FOR = 36;
	public const int TX_COINS = 37;
	public const int TX_NOTENOUGHCOINS = 38;
	public const int TX_YES = 39;
	public const int TX_FLOOR = 40;
	public const int TX_TIME = 41;
	/// <summary>
	/// In the French and Chinese tables entry 42 holds the same wording as TX_YOURRANK at 5, not a
	/// word for rank.
	/// </summary>
	public const int TX_RANK = 42;
	public const int TX_PAUSE = 43;
	public const int TX_GAMEOVER = 44;
	public const int TX_QUIT = 45;
	public const int TX_LASTCHECKPOINT = 46;
	public const int TX_BACKTOMENU = 47;
	public const int TX_CONTINUEFROMFLOOR = 48;
	public const int TX_RESUME = 49;
	/// <summary>
	/// Entries 50 to 52 are the hour, minute and second units, single letters H, M and S in French.
	/// </summary>
	public const int TX_TIME_H = 50;
	public const int TX_TIME_M = 51;
	public const int TX_TIME_S = 52;
	public const int TX_SYNCING = 53;
	public const int TX_CONNECTING = 54;
	/// <summary>
	/// Entries 55 to 58 are ordinal suffixes for first, second, third and any later place; French
	/// uses ER, ND, EME and EME.
	/// </summary>
	public const int TX_RANK_FIRST = 55;
	public const int TX_RANK_SECOND = 56;
	public const int TX_RANK_THIRD = 57;
	public const int TX_RANK_OTHER = 58;
	public const int TX_UNLOCKED = 59;
	public const int TX_TIMESUP = 60;
	public const int TX_SHARESCREENSHOT = 61;
	public const int TX_SHAREWITHPIC = 62;
	public const int TX_GOCONTINUE = 63;
	public const int TX_NOADSTOSEE = 64;
	/// <summary>
	/// Both tables end entries 65 and 66 with a space, so any text appended after them stays
	/// separated.
	/// </summary>
	public const int TX_PREV = 65;
	public const int TX_NEXT = 66;
}
