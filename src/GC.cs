/*
 * String key constants gathered in one static class: player experience and level, bonus upgrade
 * levels and skill points, user id, game and ad counters, registration, daily contest state and
 * games left before an ad. Callers use these names so each key's spelling lives in one place.
 */
using UnityEngine;

static class GC  {

	public const string GAME_ENDLESS_RELAX_HIGHEST = "GELRHEST";
	public const string INFO_NEW_LVL_UP = "nfolvlup";
	public const string PLAYER_XP = "PXP";
	public const string PLAYER_XP_NEXTLVL = "PXPNLVL";
	public const string PLAYER_LVL = "PLVL";


	public const string BONUS_GIANT_LVL = "BGiantLVL";
	public const string BONUS_SUPERMAN_LVL = "BSmanLVL";
	public const string BONUS_MONEY_LVL = "BMoneyLVL";
	public const string BONUS_MAGNET_LVL = "BMagnetLVL";
	public const string BONUS_SHIELD_LVL = "BShieldLVL";
	public const string BONUS_SKILL_POINTS = "BSkillPoints";

	public const string PLAYER_UID = "User_UID";

	public const string NBGAMES = "nbgames";
	public const string NBADS = "nbads";

	public const string PLAYER_REGISTERED = "plr_rgtrd";

	// for daily contest
	public const string DAILYCONTESTS_SEED = "dlycttseed";
	/// <summary>
	/// Each key must differ from every other in this class, since two constants with the same text
	/// would address one shared entry.
	/// </summary>
	public const string DAILYCONTESTS_FLOOR = "dlycttfloor";
	public const string DAILYCONTESTS_COINS = "dlycttcoins";
	public const string DAILYCONTESTS_RANK = "dlycttrank";
	public const string DAILYCONTESTS_CHECKPOINT = "dlycttcp";
	public const string DAILYCONTESTS_COUNTEDXP = "dlyctcntxp";
	public const string DAILYCONTESTS_NEXTSTARTFROMFLOOR = "dlyctnsff";

	public const string GAME_LEFTFORAD = "GameLeftforAd";


}
