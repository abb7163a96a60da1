/*
 * Runs every menu and HUD screen of the game from one MonoBehaviour. Start finds the UI objects by
 * name and then opens the main menu; each Show method hides the other screens through a set of
 * active flags before it turns its own panel on. Gameplay code calls UpdateFloorTimeCoins
 * repeatedly, and four times a second it refreshes the time, coins and rank, redraws the progress
 * graph and updates a running frame-rate average that can switch shadows off; on every call it
 * slides the rank panels toward their targets. Player progress (level, XP, skill points, bonus
 * levels, checkpoint and next start floor) lives in PlayerPrefs under GC keys, and live game state
 * comes from the GameRoot singleton. Before a rewarded ad is shown, the reason for watching is
 * stored in two flags, so the result callback can grant either XP or a revival.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;
using GameAnalyticsSDK;
using System.IO;


/// <summary>
/// Holds shared UI state: panel references resolved once in CheckPointers, per-screen active flags,
/// frame-rate sampling values and the target visibility of the three sliding rank panels.
/// </summary>
public class GUIScript : MonoBehaviour
{
	// Variables Unables
	private bool WatchedAdForXp;
	/// <summary>
	/// The click handlers set exactly one of this flag and WatchedAdForXp before ShowRewardedAd.
	/// AdReward reads them only after an ad finishes, so they must be set before the ad starts.
	/// </summary>
	private bool WatchedAdForContinue;

	// G_OBJ : MENUS
	private GameObject MainMenuPanel;
	/// <summary>
	/// CheckPointers fills these panel references with GameObject.Find, which only returns active
	/// objects, so every panel must be active in the scene when Start runs.
	/// </summary>
	private GameObject InGameInterfacePanel;
	private GameObject XPMenuPanel;
	private GameObject EndMenuPanel;
	private GameObject PanelCheckPoint;
	private GameObject LoadingMenu;
	/// <summary>
	/// Containers for the generated graph segments and dots; GraphOri and GraphMax mark the pixel
	/// origin and the far corner that the graph is scaled to.
	/// </summary>
	private GameObject GraphLines;
	private GameObject GraphPoints;
	private GameObject GraphOri;
	private GameObject GraphMax;
	private GameObject CreditPanel;

	// O_OBJ
	public GameObject GAObj;

	// S_IMAGE
	public GameObject MENDScreenShotBlock;
	public UnityEngine.UI.Image MENDScreenShotPic;
	/// <summary>
	/// RefreshEndMenu puts the loaded screenshot texture here, and MENDScreenShotBlock is shown
	/// only when that load produced data.
	/// </summary>
	public UnityEngine.UI.RawImage MENDRawImage;

	// VALUES / TEXTS
	private Text IGICPNO;
	private Text IGICpTT;
	private Text IGICPYES;
	private Text IGICpFor;
	private Text IGICX2;
	private Text IGITime;
	private Text IGICoins;
	private Text IGIRank;
	private Text IGIPrev;
	private Text IGINext;
	private RectTransform PanelPrev;
	private RectTransform PanelNext;
	private RectTransform PanelRank;

	// S_TXT
	public Text IGIPause;
	public Text LMPCT;
	public Text LMTT;
	public Text LMTACT;
	public GameObject MMXpBlock;
	public GameObject MMLastRestBlock;
	public GameObject MMGraphBlock;
	public Text MMEndlessNormalTT;
	public Text MMEndlessNormalHST;
	public Text MMEndlessNormalWR;
	public Text MMEndlessNormalTLEFT;
	public Text MMLVL;
	public Text MMXP;
	public Text LatestResultTT;
	public Text LatestResultRes;
	public GameObject MM_PanelXP;
	public Text XPMLVL;
	public Text XPMXP;
	public Text XPMSPTS;
	public Text XPGIANTTT;
	public Text XPGIANTD;
	public Text XPGIANTNEXT;
	public Text XPGIANTLVL;
	public UnityEngine.UI.Button XPGIANTBTN;
	public Text XPSMANTT;
	public Text XPSMANTD;
	public Text XPSMANNEXT;
	public Text XPSMANLVL;
	public UnityEngine.UI.Button XPSMANBTN;
	public Text XPMONEYTT;
	public Text XPMONEYTD;
	public Text XPMONEYNEXT;
	public Text XPMONEYLVL;
	public UnityEngine.UI.Button XPMONEYBTN;
	public Text XPMAGNETTT;
	public Text XPMAGNETTD;
	public Text XPMAGNETNEXT;
	public Text XPMAGNETLVL;
	public UnityEngine.UI.Button XPMAGNETBTN;
	public Text XPSHIELDTT;
	public Text XPSHIELDTD;
	public Text XPSHIELDNEXT;
	public Text XPSHIELDLVL;
	public UnityEngine.UI.Button XPSHIELDBTN;
	public Text XPADTT;
	public Text XPADVAL;
	public Text XPADWATCH;
	public UnityEngine.UI.Button XPADBTN;
	public GameObject XP_SmokePart;


	public Text MENDTT;
	public Text MENDXP;
	public Text MENDRESA;
	public Text MENDRESB;
	public Text MENDTLEFT;
	public Text MENDCPTXT;
	public Text MENDADTT;
	public Text MENDADFLOOR;

	/// <summary>
	/// RefreshEndMenu switches these end-menu blocks on or off according to the end mode.
	/// </summary>
	public GameObject MENDADPANEL;
	public GameObject MENDRESUMEPANEL;
	public GameObject MENDCPPANEL;
	/// <summary>
	/// While this block is active, UpdateFloorTimeCoins stops showing rank panels. ShowURLBLOCK
	/// turns it on and ShowInGameInterface turns it off.
	/// </summary>
	public GameObject MENDURLBLOCK;

	// NOT C2X-BILE
	public Text MENDLASTCPTT;

	// M_TXT
	public Text MMCREDITS;
	public Text MENDBACKTOMENU;
	public Text MENDRESUME;
	public Text MENDScreenShotShare;
	public UnityEngine.UI.Button MENDWATCHAD;
	public Text MENDADBTNTT;
	public Text ProgressTT;
	public Text ProgressYGRVSO;
	public Text ProgressElite;
	public Text ProgressPro;
	public Text ProgressAVG;
	public Text ProgressNoob;
	public Text PCMusic;
	public Text PCRate;
	public Text PCFollow;

	/// <summary>
	/// Played after a checkpoint is bought. If it is not assigned in the inspector, CheckPointers
	/// finds it by name.
	/// </summary>
	public ParticleSystem2D CPRoomPSystem;



	// S_SCREEN_SHOT
	private Texture2D ScreenShotTexture;

	/// <summary>
	/// Every flag starts true so that the first ShowMainMenu call from Start runs each Hide method,
	/// which really deactivates the panels. With false, the Hide methods would skip
	/// SetActive(false) and every screen would stay visible together.
	/// </summary>
	private bool MainMenuActive = true;
	public bool InGameInterfaceActive = true;
	private bool XPMenuActive = true;
	private bool EndMenuActive = true;
	private bool LoadingMenuActive = true;
	private bool CreditMenuActive = true;

	/// <summary>
	/// AVG is the running mean of the fps samples and nbAVG counts how many samples it holds.
	/// Together they decide when shadows are turned off.
	/// </summary>
	private float AVG;
	private int nbAVG;

	/// <summary>
	/// Number of refresh windows per second: 4 gives a window of 0.25 s for the text refresh and
	/// the fps sample.
	/// </summary>
	private float updateRate = 4.0F;

	/// <summary>
	/// Counts calls to UpdateFloorTimeCoins since the last window; it is turned into an fps sample
	/// and then reset.
	/// </summary>
	private float frameCount = 0;
	private float nextUpdate = 0;
	private float fps = 0;
	/// <summary>
	/// Time of the last failed checkpoint purchase. The not-enough-coins message stays for 5
	/// seconds after it, and notenoughCoins marks that the message still has to be cleared.
	/// </summary>
	private float triedToUnlockButNoCoins;
	private bool notenoughCoins;

	/// <summary>
	/// Target states that UpdateFloorTimeCoins sets in each window and reads on every call to
	/// choose between the show and hide slides.
	/// </summary>
	private bool PanelRankVisible;
	private bool PanelPrevVisible;
	private bool PanelNextVisible;

    /// <summary>
    /// CheckPointers must run before ShowMainMenu, because the Show and Hide methods use the panel
    /// fields it fills. Setting nextUpdate to the current time makes the first UpdateFloorTimeCoins
    /// call refresh at once.
    /// </summary>
    private void Start()
    {
        // Avant le premier changement de FPS
        nextUpdate = Time.time;

        // Sert pour tous les autres scripts
        CheckPointers();

        // On charge le menu principal
        ShowMainMenu();
    }

	/// <summary>
	/// Writes the current language's text from GameRoot's TXT into every static label. It must be
	/// called again after a language change to relabel the screens.
	/// </summary>
	public void UpdateStaticTextPart()
	{
		// ZHONG WEN
		if (Singleton<GameRoot>.Instance.TXT.getCurrentLn() == "CN")
		{
			// FindObjectsOfType returns only Text components on active objects. The font shrink
			// below runs on each call, so calling this twice in CN shrinks the fonts twice.
			Text[] texts = FindObjectsOfType(typeof(Text)) as Text[];
			foreach (Text t in texts)
			{
				if (t.gameObject.name == "TGO")
				{
					t.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_GOCONTINUE) + " !!!";
				}
				else if (t.gameObject.name == "TGOCONT")
				{
					t.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_GOCONTINUE) + " !!!";
				}
				
				// Shrink tiers by current size: 10 or less loses 1, 11 to 18 loses 2, 19 to 30
				// loses 5, above 30 loses 10. For example, a size of 24 becomes 19.
				if (t.fontSize <= 10)
				{
					t.fontSize = t.fontSize - 1;
					// The Best Fit maximum drops by the same step, so auto-sizing cannot grow the
					// text back to its old size.
					t.resizeTextMaxSize = t.resizeTextMaxSize - 1;
				}
				else if (t.fontSize <= 18)
				{
					t.fontSize = t.fontSize - 2;
					t.resizeTextMaxSize = t.resizeTextMaxSize - 2;
				}
				else if (t.fontSize <= 30)
				{
					t.fontSize = t.fontSize - 5;
					t.resizeTextMaxSize = t.resizeTextMaxSize - 5;
				}
				else
				{
					t.fontSize = t.fontSize - 10;
					t.resizeTextMaxSize = t.resizeTextMaxSize - 10;
				}


			}
		}

		// INGAME_INTERFACE_PART //////////////////////////////////////////////
		IGIPause.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_PAUSE);

		// MAINMENU_PART //////////////////////////////////////////////////////
		// BUY_OBJECT_PART
		XPGIANTTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_GIANT);
		XPSMANTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_SUPERMAN);
		XPMAGNETTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_MAGNET);
		XPMONEYTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_MONEY);
		XPSHIELDTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_SHIELD);

		XPADWATCH.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_WATCH);

		// PART MM
		MMEndlessNormalTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_DAILYCONTEST);
		LatestResultTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_LATESTRESULT);

		// PROGRESS_PART //////////////////////////////////////////////////////
		ProgressTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_PROGRESS);
		ProgressYGRVSO.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_YOURGLOBALRANKVSOTHERS);
		ProgressPro.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_PRO);
		ProgressElite.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_ELITE);
		ProgressAVG.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_AVERAGE);
		ProgressNoob.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NOOB);

		// CREDITS
		MMCREDITS.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CREDITS);
		PCMusic.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_MUSIC) + ": ourmusicbox.com";
		PCRate.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RATETHEGAME);
		PCFollow.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_FOLLOWMEONTWITTER);

		// CHECKPOINT_PART ////////////////////////////////////////////////////
		IGICpTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_UNLOCKCHECKPOINT);
		
		// Builds the price line from the cost constant, for example the "for" word, then
		// CHECKPOINT_COST, then the coins word.
		IGICpFor.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_FOR) + " " + GameData.CHECKPOINT_COST + " " + Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_COINS);

		// -----------------------------------------
		// END_MENU_PART ////////////////////////////
		// -----------------------------------------
		MENDADTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_WATCHANAD);
		MENDBACKTOMENU.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_BACKTOMENU);
		MENDRESUME.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RESUME);
		MENDLASTCPTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_LASTCHECKPOINT);
		// LOADING_MENU 
		LMTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_SYNCING);
		LMTACT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CONNECTING);

		MENDScreenShotShare.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_SHARESCREENSHOT);

	}

	/*
	 * Add a colored point (UI Element) at position PointPos in the panel parent
	 * with size (size px x size px)
	 * with the color pointColor
	 * used for the Graph, where we need a generic point without style for now.
	 */
	private UnityEngine.UI.Image AddPoint(GameObject parent, Vector2 PointPos, float size, Color pointColor, Sprite spr)
	{
		// Each dot is a new GameObject named "GPoint"; RefreshProgressGraph uses that exact name
		// to find and delete old dots.
		GameObject go = new GameObject();
		UnityEngine.UI.Image image = go.AddComponent<UnityEngine.UI.Image>();
		go.name = "GPoint";
		go.transform.SetParent(parent.transform);
		image.sprite = spr;
		RectTransform rectTransform = image.rectTransform;
		rectTransform.localPosition = Vector3.zero;
		image.color = pointColor;
		rectTransform.sizeDelta = new Vector2(size, size);
		// The local position is reset after parenting, then overwritten by a world position, so
		// PointPos is in screen or world space, not relative to the parent.
		rectTransform.position = PointPos;
		return image;
	}

	/*
	 * Add a colored Segment (UI Element) from point pointA to point pointB 
	 * with the line width of lineWidth
	 * with the color lineColor
	 * in the pannel parent
	 */
	private UnityEngine.UI.Image AddLine(GameObject parent, Vector2 pointA, Vector2 pointB, float lineWidth, Color lineColor)
	{
		// The name "GLine" is what RefreshProgressGraph matches when it deletes old segments, so
		// it must stay the same.
		GameObject go = new GameObject();
		go.name = "GLine";
		UnityEngine.UI.Image image = go.AddComponent<UnityEngine.UI.Image>();
		go.transform.SetParent(parent.transform);
		Vector3 dir = pointB - pointA;
		RectTransform rectTransform = image.rectTransform;
		rectTransform.localPosition = Vector3.zero;
		image.color = lineColor;
		// A segment is a thin rectangle as long as the distance between the points. From (0,0) to
		// (30,40) the length is 50 and the angle is atan2(40,30), about 53.13 degrees.
		rectTransform.sizeDelta = new Vector2(dir.magnitude, lineWidth);
		// With the pivot at the left middle, the rectangle starts at pointA and rotates around it,
		// so its far end lands on pointB.
		rectTransform.pivot = new Vector2(0, 0.5f);
		rectTransform.position = pointA;
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
		rectTransform.rotation = Quaternion.Euler(0, 0, angle);
		return image;
	}

	/*
	 * Retrieve the rank with gramatical details if relevant
	 */
	private string GetRankPart(int value)
	{
		// 11, 12 and 13 (also 111 and so on) are caught early because their last digit would
		// otherwise pick the text for 1, 2 or 3.
		if (value % 100 >= 11 && value % 100 <= 13)
		{
			return Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RANK_OTHER);
		}

		// Default suffix; it is kept when the last digit is not 1, 2 or 3, and also for 0 and
		// negative ranks.
		string result = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RANK_OTHER);
		float snb = value;
		// Takes the last digit through floats. 23 becomes 2.3, the whole part is removed to leave
		// 0.3, times 10 gives about 3, and rounding removes float error such as 2.9999998.
		snb = snb / 10;

		snb -= (int)snb;
		snb = snb * 10;
		snb = Mathf.Round(snb);

		// 21 gets the first suffix, 22 the second and 23 the third. The early check above sends
		// 111 to 113 to the default.
		if (snb == 1)
		{
			result = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RANK_FIRST);
		}
		else if (snb == 2)
		{
			result = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RANK_SECOND);
		}
		else if (snb == 3)
		{
			result = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RANK_THIRD);
		}
		return result;
	}

	/*
	 * Update the latest result protion of main menu
	 */
	public void UpdateLatestResults(int Rnk, int nbP)
	{
		// For example, Rnk 2 and nbP 50 produce "2", the second suffix, " / 50" and the players
		// word.
		LatestResultRes.text = "" + Rnk + " " + GetRankPart(Rnk) + " / " + nbP + " " + Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_PLAYERS);
	}

	/*
	 * Set the Panel self descriptor to its proper style considering all attributes
	 * if player has never unlocked checkpoints
	 * if player has enough coins to unlock
	 * else explain the price and delete the unlock button.
	 */
	public void UpdateCheckPointPanel()
	{
		// YOUVE UNLOCKED NEW CP
		if (Singleton<GameRoot>.Instance.Game.GetFloor() <= PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT))
		{
			// NEED BUY
			IGICPYES.enabled = true;
			// The current floor is at or below the saved checkpoint floor, so only the
			// confirmation text shows and the offer texts are hidden.
			IGICpTT.enabled = false;
			IGICpFor.enabled = false;
			IGICPYES.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_UNLOCKED) + "!";

		} 
		else if (Time.time < triedToUnlockButNoCoins + 5.0f)
		{
			// Within 5 seconds after ClickUnlockCheckPoint recorded a failed purchase, the
			// not-enough-coins message replaces the offer. UpdateFloorTimeCoins calls this method
			// again once the 5 seconds have passed.
			IGICPYES.enabled = true;
			IGICpTT.enabled = false;
			IGICpFor.enabled = false;
			IGICPYES.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NOTENOUGHCOINS);
		}
		// CANT BUY
		else if (Singleton<GameRoot>.Instance.Game.GetFloor() > PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT))
		{
			// NEED BUY
			IGICPYES.enabled = false;
			// This condition is the opposite of the first one, so it runs whenever the first two
			// fail: the offer title and price show and the status text is hidden.
			IGICpTT.enabled = true;
			IGICpFor.enabled = true;
			IGICPYES.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NOTENOUGHCOINS);
		}
	}

	/*
	 * Hide a panel
	 * With absolutely no animation
	 * This is to hide a ui element in a straight line no matter the anchor.
	 */
	private void HidePanelNoAnim(RectTransform panel, float value)
	{
		// Jumps straight to the x value and keeps y and z. ShowInGameInterface uses it to park the
		// panels off screen before sliding them in.
		panel.anchoredPosition3D = new Vector3(value, panel.anchoredPosition3D.y, panel.anchoredPosition3D.z);
	}

	/*
	 * Show a Panel with a sweet animation 
	 * Can only animate greater to lesser numbers
	 * This is to show a ui element in a straight line no matter the anchor.
	 */
	private void ShowPanelWithAnim(RectTransform panel, float value)
	{
		// Moves only while x is above the target, at 100 units per second scaled by
		// Time.deltaTime, and then stops. From 144 to -122.6 the panel covers 266.6 units, which
		// takes about 2.7 seconds.
		if (panel.anchoredPosition3D.x > value)
		{
			panel.anchoredPosition3D = Vector3.MoveTowards(panel.anchoredPosition3D, new Vector3(value, panel.anchoredPosition3D.y, panel.anchoredPosition3D.z), Time.deltaTime * 100.0F);
		}
	}

	/*
	 * Hide a Panel with a sweet animation 
	 * Can only animate negative to less negative numbers
	 * This is to hide a ui element in a straight line no matter the anchor.
	 */
	private void HidePanelWithAnim(RectTransform panel, float value)
	{
		// The reverse slide, at 150 units per second. It moves only while x is below the target,
		// so a panel parked further out is left where it is.
		if (panel.anchoredPosition3D.x < value)
		{
			panel.anchoredPosition3D = Vector3.MoveTowards(panel.anchoredPosition3D, new Vector3(value, panel.anchoredPosition3D.y, panel.anchoredPosition3D.z), Time.deltaTime * 150.0F);
		}
	}

	/*
	 * This is called by AVATAR SCRIPT !
	 * Update all main in game UI values
	 * floor number, time coins rank next prev
	 */
	public void UpdateFloorTimeCoins(int floor, string time, int coins, int rank)
	{
		// Each call counts as one frame toward the next fps sample.
		frameCount++;


		// TIME
		if (Time.time > nextUpdate)
		{
			// The graph is rebuilt at each window, which is four times a second with updateRate 4.
			RefreshProgressGraph();

			// nextUpdate is advanced by 0.25 instead of being reset to now, so after a stall the
			// following calls each run this block until the schedule catches up.
			nextUpdate += 1.0f / updateRate;
			// Calls in the window times windows per second: 15 calls in 0.25 s give 60.
			fps = frameCount * updateRate;
			frameCount = 0;

			// Incremental mean. With AVG 30 over 3 samples and a new sample of 10, the result is
			// (90 + 10) / 4 = 25.
			AVG = (AVG * nbAVG + fps) / (nbAVG + 1.0F);
			nbAVG++;

			// The same remaining time is written to the main menu, the end menu and the HUD.
			MMEndlessNormalTLEFT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_TIMELEFT) + ": " + time;
			MENDTLEFT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_TIMELEFT) + ": " + time;
			IGITime.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_TIME) + ": " + time;
			IGICoins.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_COINS) + ": " + coins;

			// IF RANK IS > 0 NORMAL, IF NOT, TRAINING make sure we do not refresh it
			if (rank > 0 && !MENDURLBLOCK.activeInHierarchy)
			{
				// A rank above 0 with the URL block hidden shows the rank panel. The previous and
				// next panels need their own floor values above 0.
				PanelRankVisible = true;
				IGIRank.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_RANK) + ": " + rank + " " + GetRankPart(rank);
				if (Singleton<GameRoot>.Instance.Game.prevPlayerAtFloor > 0)
				{
					IGIPrev.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_PREV) + Singleton<GameRoot>.Instance.Game.prevPlayerAtFloor;
					PanelPrevVisible = true;
				}
				else
				{
					PanelPrevVisible = false;
				}
				if (Singleton<GameRoot>.Instance.Game.nextPlayerAtFloor > 0)
				{
					IGINext.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NEXT) + Singleton<GameRoot>.Instance.Game.nextPlayerAtFloor;
					PanelNextVisible = true;
				}
				else
				{
					PanelNextVisible = false;
				}
			}
			else
			{
				// A rank of 0 or less, or an active URL block, hides all three panels.
				PanelRankVisible = false;
				PanelNextVisible = false;
				PanelPrevVisible = false;
			}

			// After more than 20 samples (over 5 seconds at 4 per second) with a mean below 15,
			// real-time shadows are disabled. Nothing in this method turns them back on.
			if (nbAVG > 20 && AVG < 15.0F)
			{
				// DESACTIVATE REAL TIME SHADOWS
				if (Singleton<GameRoot>.Instance.ShadowEnabled)
					Singleton<GameRoot>.Instance.DisableShadow();
			}

			// Clears the not-enough-coins state once the 5 seconds pass and redraws the checkpoint
			// panel back to its offer.
			if (notenoughCoins && triedToUnlockButNoCoins + 5.0F < Time.time)
			{
				notenoughCoins = false;
				UpdateCheckPointPanel();
			}
		}


	
		// SMOOOTH HIDE STUFF DAMN BLUE BOARD
		// RANK PANEL ALREADY TURNED ON
		// TURN OFF
		if (PanelRankVisible)
		{ 
			// ON
			ShowPanelWithAnim(PanelRank,-122.6F);
		}
		else
		{ 
			// OFF
			HidePanelWithAnim(PanelRank, 128.0F);
		}

		// PREV
		if (PanelPrevVisible)
		{
			// These slides run on every call, not only in the refresh window, so the panels move a
			// little each frame by a step bounded by Time.deltaTime.
			ShowPanelWithAnim(PanelPrev, -98.0F);
		}
		else 
		{
			HidePanelWithAnim(PanelPrev, 118.0F);
		}

		// NEXT
		if (PanelNextVisible)
		{
			ShowPanelWithAnim(PanelNext, -98.0F);
		}
		else
		{
			HidePanelWithAnim(PanelNext, 118.0F);
		}
	}

	public void ClickUnlockCheckPoint()
	{
		// THERE ARE ENOUGH COINS
		if (Singleton<GameRoot>.Instance.Game.CoinsAmount() >= GameData.CHECKPOINT_COST)
		{
			// Logs the current floor and saved checkpoint used by the check below.
			Debug.Log("This Floor:" + Singleton<GameRoot>.Instance.Game.GetFloor() + " This CP:" + PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT));
			// THIS FLOOR IS NEW ONE
			if (Singleton<GameRoot>.Instance.Game.GetFloor() > PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT))
			{
				// Buys only when the floor is beyond the saved checkpoint. BuyCheckPoint is left
				// to handle the game side of the purchase, and the particles mark it. On an
				// already unlocked floor nothing is bought.
				GameAnalytics.NewDesignEvent("Unlock Checkpoint");
				Singleton<GameRoot>.Instance.Game.BuyCheckPoint();
				CPRoomPSystem.StartGeneration();
				//PART SPEND COINS DONE !!
				//NORMALLY GAME ANALYTICS IS CALLED DIRECTLY IN FLOORTIMEZPAWNCOINS CLASS
			}
			// THIS FLOOR IS ALREADY UNLOCKED
		}
		// NOT ENOUGH COINS
		else
		{
			// Records the failure time for the 5-second message used by UpdateCheckPointPanel and
			// UpdateFloorTimeCoins.
			triedToUnlockButNoCoins = Time.time;
			notenoughCoins = true;
		}
		// Runs on every path so the panel always matches the new state.
		UpdateCheckPointPanel();
	}

	public void ClickStartEndlessModeRelax()
	{
		Singleton<GameRoot>.Instance.Game.StartEndlessRelax();
		// The seed comes from the current tick count cast to int, so each relax run builds a
		// different level.
		Singleton<GameRoot>.Instance.Flz.ResetLevel((int)DateTime.Now.Ticks);
	}

	public void ClickStartEndlessModeNormal()
	{
		GameAnalytics.NewDesignEvent("StartGameEndless:MainMenu");
		Singleton<GameRoot>.Instance.Game.StartEndlessNormal();
		// Uses the game's LevelSeed, so the level is rebuilt from the same seed that restart and
		// relive use.
		Singleton<GameRoot>.Instance.Flz.ResetLevel(Singleton<GameRoot>.Instance.Game.LevelSeed);
	}

	public void ClickQuit()
	{
		GameAnalytics.NewDesignEvent("QuitGameEndless");
		Singleton<GameRoot>.Instance.Game.GameQuit();
	}

	public void ClickReliveFromCheckpoint()
	{
		GameAnalytics.NewDesignEvent("ReliveFromCheckPoint");
		// Revives the avatar, returns to the HUD, then rebuilds the level from LevelSeed.
		Singleton<GameRoot>.Instance.Avatar.GetComponent<ThirdPersonController>().Resurect();
		ShowInGameInterface();
		Singleton<GameRoot>.Instance.Flz.ResetLevel(Singleton<GameRoot>.Instance.Game.LevelSeed);
	}

	public void ClickWatchAdToRelive()
	{
		GameAnalytics.NewDesignEvent("WatchAdToRelive");
		// Marks the ad as being for continuing, so AdReward revives instead of granting XP.
		WatchedAdForContinue = true;
		WatchedAdForXp = false;
		ShowRewardedAd();
	}

	public void ClickWatchAdForXp()
	{
		GameAnalytics.NewDesignEvent("WatchAdForXp");
		// Marks the ad as being for XP, so AdReward grants a quarter of the next-level XP.
		WatchedAdForContinue = false;
		WatchedAdForXp = true;
		ShowRewardedAd();
	}

	public void ClickBackToMenu()
	{
		ShowMainMenu();
	}

	public void ClickResume()
	{
		GameAnalytics.NewDesignEvent("ResumeGame");
		ShowInGameInterface();
	}

	public void ClickRestart()
	{
		// The level is reset from LevelSeed before the game state restarts, and the HUD is shown
		// last.
		Singleton<GameRoot>.Instance.Flz.ResetLevel(Singleton<GameRoot>.Instance.Game.LevelSeed);
		Singleton<GameRoot>.Instance.Game.restart();
		ShowInGameInterface();
	}

	// QUITTE A CREER UN SIMPLE V2 pour les child de ui grr
	private Text GetText(string name)
	{
		// Returns null instead of throwing when the object is missing; CheckPointers uses it only
		// for IGICX2.
		GameObject ch = GameObject.Find(name);
		if (ch != null)
		{
			return ch.GetComponent<Text>() as Text;
		}
		return null;
	}

	/*
	 * Retrieve all UI Element targets
	 * Brrrrrrr UI and its non-dynamism.
	 * 
	 */
	private void CheckPointers()
	{
		// Each reference is looked up only while it is still null. The lookups chained with
		// GetComponent expect the named object to exist and be active when this runs.
		if (MainMenuPanel == null)
		{
			MainMenuPanel = GameObject.Find("MainMenu");
		}

		if (InGameInterfacePanel == null)
		{
			InGameInterfacePanel = GameObject.Find("InGameInterface");
		}

		if (XPMenuPanel == null)
		{
			XPMenuPanel = GameObject.Find("XpMenu");
		}

		if (EndMenuPanel == null)
		{
			EndMenuPanel = GameObject.Find("InGameEndMenu");
		}

		if (LoadingMenu == null)
		{
			LoadingMenu = GameObject.Find("LoadingMenu");
		}

		if (IGICoins == null)
		{
			IGICoins = GameObject.Find("IGICoins").GetComponent<Text>();
		}

		if (IGITime == null)
		{
			IGITime = GameObject.Find("IGITime").GetComponent<Text>();
		}

		if (IGIRank == null)
		{
			IGIRank = GameObject.Find("IGIRank").GetComponent<Text>();
		}

		if (IGIPrev == null)
		{
			IGIPrev = GameObject.Find("IGIPrev").GetComponent<Text>();
		}

		if (IGINext == null)
		{
			IGINext = GameObject.Find("IGINext").GetComponent<Text>();
		}

		if (PanelRank == null)
		{
			PanelRank = GameObject.Find("PanelRank").GetComponent<RectTransform>();
		}

		if (PanelPrev == null)
		{
			PanelPrev = GameObject.Find("PanelPrev").GetComponent<RectTransform>();
		}

		if (PanelNext == null)
		{
			PanelNext = GameObject.Find("PanelNext").GetComponent<RectTransform>();
		}

		if (IGICX2 == null)
		{
			IGICX2 = GetText("IGICX2");
		}

		// CHECK POINT PART
		if (IGICpTT == null)
		{
			IGICpTT = GameObject.Find("IGICheckPoint").GetComponent<Text>();
		}

		if (IGICpFor == null)
		{
			IGICpFor = GameObject.Find("IGICpFor").GetComponent<Text>();
		}

		if (IGICPYES == null)
		{
			IGICPYES = GameObject.Find("IGICPYES").GetComponent<Text>();
		}

		if (PanelCheckPoint == null)
		{
			PanelCheckPoint = GameObject.Find("PanelCp");
		}

		// PROGRESS GRAPH
		if (GraphLines == null)
		{
			GraphLines = GameObject.Find("GraphLines");
		}

		if (GraphPoints == null)
		{
			GraphPoints = GameObject.Find("GraphPoints");
		}

		if (GraphOri == null)
		{
			GraphOri = GameObject.Find("GraphOrigin");
		}

		if (GraphMax == null)
		{
			GraphMax = GameObject.Find("GraphMax");
		}

		if (CreditPanel == null)
		{
			CreditPanel = GameObject.Find("CreditsMenu");
		}

		if (CPRoomPSystem == null)
		{
			CPRoomPSystem = GameObject.Find("CPRoomPartSystem").GetComponent<ParticleSystem2D>();
		}

		// The IGICX2 label starts hidden, and UpdateCoinsX2ActiveStatus switches it on or off.
		IGICX2.enabled = false;
	}

	public void UpdateCoinsX2ActiveStatus(bool act)
	{
		IGICX2.enabled = act;
	}

	public void ShowURLBLOCK()
	{
		MENDURLBLOCK.SetActive(true);
	}

	/// <summary>
	/// The titles show EndMode 0 as game over, 1 as time's up and 2 as quit. The mode also picks
	/// the next start floor and which end-menu blocks appear.
	/// </summary>
	private void RefreshEndMenu(int EndMode, int xp, int wr, int flr)
	{
		bool evidence = false;
		if (EndMode == 0)
		{
			// The screenshot file in persistentDataPath is read only in mode 0.
			byte[] bytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/UFZ.png");
			if (bytes.Length > 0)
			{
				if (ScreenShotTexture == null)
				{
					// TEXTURE
					ScreenShotTexture = new Texture2D(2, 2, TextureFormat.BGRA32, false);
				}

				if (ScreenShotTexture != null)
				{
					ScreenShotTexture.LoadImage(bytes);
					MENDRawImage.texture = ScreenShotTexture;
					// evidence records that a screenshot was loaded; it later decides whether the
					// screenshot block shows.
					evidence = true;
				}
			}
			bytes = null;
		}
		if (EndMode == 0)
		{
			MENDTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_GAMEOVER) + " !";//"GOOD EFFORT!";
		}
		else if (EndMode == 1)
		{
			MENDTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_TIMESUP) + " !";//"TOO EASY YOU TIME OUT!";
		}
		else if (EndMode == 2)
		{
			MENDTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_QUIT) + " ?";//"DOES YOUR THUMB HURTS?";
		}

		MENDXP.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_XP) + ": +" + xp + " !";
		MENDRESB.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_YOURRANK) + ": " + wr + " " + GetRankPart(wr);
		MENDRESA.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CURRENTFLOOR) + ": " + flr;

		if (EndMode == 0)
		{
			// SAVE THE LAST CP WE SAW IF IT IS DEATH BY NORMAL CAUSES
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR, PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT));
		}
		else if (EndMode == 1)
		{
			// SAVE FLOOR 0 CP
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR, 0);
		}
		else if (EndMode == 2)
		{
			// SAVE THIS FLOOR AS CP
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR, PlayerPrefs.GetInt(GC.DAILYCONTESTS_FLOOR));
		}
		
		
		
		// DEATH BY NORMAL CAUSES
		if (EndMode == 0)
		{
			// Shows the screenshot block only when the file gave data.
			if (evidence)
			{
				MENDScreenShotBlock.SetActive(true);
			}
			else
			{
				MENDScreenShotBlock.SetActive(false);
			}
			MENDCPTXT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CONTINUEFROMFLOOR) + " " + PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT);
			MENDCPPANEL.SetActive(true);
			// When the saved checkpoint is below the best floor reached, the ad panel offers to
			// continue from the floor where the run ended.
			if (PlayerPrefs.GetInt(GC.DAILYCONTESTS_CHECKPOINT) < PlayerPrefs.GetInt(GC.DAILYCONTESTS_FLOOR))
			{
				// YOU MIGHT HAVE UNLOCKED A CHECKPOINT, FREE CHECKPOINT HIGHEST ?
				MENDADPANEL.SetActive(true);
				MENDADFLOOR.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CONTINUEFROMFLOOR) + " " + flr;
			}
			else
			{
				MENDADPANEL.SetActive(false);
			}
		}
		else
		{
			// DEATH OR TIMEOUT
			MENDScreenShotBlock.SetActive(false);
			MENDADPANEL.SetActive(false);
			MENDCPPANEL.SetActive(false);
		}

		// TIMEOUTED ?
		if (EndMode == 2)
		{
			// Only a quit (mode 2) offers resume.
			MENDRESUMEPANEL.SetActive(true);
		}
		else
		{
			MENDRESUMEPANEL.SetActive(false);
		}



		// Without a ready rewarded ad, the Button component is disabled and its label explains
		// that no ad is available.
		if (!Advertisement.IsReady("rewardedVideo"))
		{
			MENDWATCHAD.enabled = false;
			MENDADBTNTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NOADSTOSEE);
		}
		else
		{
			MENDWATCHAD.enabled = true;
			MENDADBTNTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_GOCONTINUE) + " !!!";//"EXTRA CHANCE!";
		}
	}

	private float GetBonusDurationForLVL(int lvl)
	{
		return Singleton<GameRoot>.Instance.Game.GetBonusDurationForLVL(lvl);
	}

	private int GetBonusUpgradeCostForLVL(int lvl)
	{
		// Cost equals the current level, capped at 4: level 0 costs 0, level 3 costs 3, and levels
		// 4 and above cost 4.
		int cost = lvl * 1;
		if (cost > 4)
		{
			cost = 4;
		}
		return cost;
	}

	private void UpdateBonusLVL(Text BLVL, int lvl)
	{
		// Shows the level out of the 10-level cap that UpdateBonusButton applies.
		BLVL.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_LVL) + " " + lvl + "/10";
	}

	private void UpdateBonusDuration(Text Dt, int lvl)
	{
		// The duration comes from the game and is shown with one decimal, for example 7.5.
		Dt.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_DURATION) + ": " + GetBonusDurationForLVL(lvl).ToString("F1") + " " + Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_SEC);
	}

	private string GetPointsString(int val)
	{
		// The plural word is used only above 1; 0 and 1 take the singular.
		if (val > 1)
		{
			return Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_POINTS);
		}
		return Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_POINT);
	}

	private void UpdateBonusButton(UnityEngine.UI.Button Btn, int lvl, int SkillPoints)
	{
		// The button works only when the cost fits the points and the level is below 10. At 10 it
		// is disabled and labelled as maxed out.
		if (GetBonusUpgradeCostForLVL(lvl) <= SkillPoints && lvl < 10)
		{
			Btn.interactable = true;
		}
		else
		{
			Btn.interactable = false;
		}
		if (lvl < 10)
			Btn.GetComponentInChildren<Text>().text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_UPGRADE) + ": " + GetBonusUpgradeCostForLVL(lvl) + " " + GetPointsString(GetBonusUpgradeCostForLVL(lvl));
		else
			Btn.GetComponentInChildren<Text>().text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_MAXEDOUT);// "MAX LVL";
	}

	private void RefreshBonusMenuNumbers()
	{
		// Skill points are read once and used for all five upgrade rows.
		int skillPts = PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS);
		XPMLVL.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_LVL) + " " + PlayerPrefs.GetInt(GC.PLAYER_LVL);
		XPMXP.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_XP) + ": " + PlayerPrefs.GetInt(GC.PLAYER_XP) + "/" + PlayerPrefs.GetInt(GC.PLAYER_XP_NEXTLVL);
		XPMSPTS.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_SKILLPOINTS) + ": +" + skillPts;

		XPADTT.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_WATCHANAD);
		// Integer division: 250 XP to the next level offers 62, the same amount AdReward grants.
		XPADVAL.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_GET) + " " + PlayerPrefs.GetInt(GC.PLAYER_XP_NEXTLVL) / 4 + " " + Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_XP);

		// INTO A FUNCTION FOR FUN

		int val = PlayerPrefs.GetInt(GC.BONUS_GIANT_LVL);
		UpdateBonusLVL(XPGIANTLVL, val);
		UpdateBonusDuration(XPGIANTD, val);
		UpdateBonusButton(XPGIANTBTN, val, skillPts);

		val = PlayerPrefs.GetInt(GC.BONUS_SUPERMAN_LVL);
		UpdateBonusLVL(XPSMANLVL, val);
		UpdateBonusDuration(XPSMANTD, val);
		UpdateBonusButton(XPSMANBTN, val, skillPts);

		val = PlayerPrefs.GetInt(GC.BONUS_MONEY_LVL);
		UpdateBonusLVL(XPMONEYLVL, val);
		UpdateBonusDuration(XPMONEYTD, val);
		UpdateBonusButton(XPMONEYBTN, val, skillPts);

		val = PlayerPrefs.GetInt(GC.BONUS_MAGNET_LVL);
		UpdateBonusLVL(XPMAGNETLVL, val);
		UpdateBonusDuration(XPMAGNETTD, val);
		UpdateBonusButton(XPMAGNETBTN, val, skillPts);

		val = PlayerPrefs.GetInt(GC.BONUS_SHIELD_LVL);
		UpdateBonusLVL(XPSHIELDLVL, val);
		UpdateBonusDuration(XPSHIELDTD, val);
		UpdateBonusButton(XPSHIELDBTN, val, skillPts);

		// On a new level-up, the smoke plays over the level label and the flag is cleared.
		// Clearing it also stops the main menu particles the next time that menu refreshes.
		if (PlayerPrefs.GetInt(GC.INFO_NEW_LVL_UP) > 0)
		{
			XP_SmokePart.transform.position = XPMLVL.transform.parent.transform.position;
			XP_SmokePart.GetComponent<ParticleSystem2D>().StartGeneration();
			PlayerPrefs.SetInt(GC.INFO_NEW_LVL_UP, 0);
		}

		if (!Advertisement.IsReady("rewardedVideo"))
		{
			XPADBTN.enabled = false;
			XPADWATCH.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NOADSTOSEE);
		}
		else
		{
			XPADBTN.enabled = true;
			XPADWATCH.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_WATCH);
		}
	}

	private void RefreshMainMenuNumbers()
	{
		// The XP block stays hidden until at least one game has been played.
		if (PlayerPrefs.GetInt(GC.NBGAMES) < 1)
		{
			MMXpBlock.SetActive(false);
		}
		else
		{
			MMXpBlock.SetActive(true);
		}


		// The latest-result and graph blocks appear only when GraphRes has entries.
		if (Singleton<GameRoot>.Instance.Game.GraphRes != null && Singleton<GameRoot>.Instance.Game.GraphRes.Count > 0)
		{
			MMLastRestBlock.SetActive(true);
			MMGraphBlock.SetActive(true);
		}
		else
		{
			MMLastRestBlock.SetActive(false);
			MMGraphBlock.SetActive(false);
		}

		MMLVL.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_LVL) + " " + PlayerPrefs.GetInt(GC.PLAYER_LVL);
		MMXP.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_XP) + ": " + PlayerPrefs.GetInt(GC.PLAYER_XP) + "/" + PlayerPrefs.GetInt(GC.PLAYER_XP_NEXTLVL);
		if (PlayerPrefs.GetInt(GC.DAILYCONTESTS_FLOOR) > 0)
		{
			MMEndlessNormalHST.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CURRENTFLOOR) + ": " + PlayerPrefs.GetInt(GC.DAILYCONTESTS_FLOOR);
			MMEndlessNormalWR.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_YOURRANK) + ": " + PlayerPrefs.GetInt(GC.DAILYCONTESTS_RANK) + GetRankPart(PlayerPrefs.GetInt(GC.DAILYCONTESTS_RANK));
		}
		else
		{
			MMEndlessNormalHST.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_CURRENTFLOOR) + ": 0";
			MMEndlessNormalWR.text = Singleton<GameRoot>.Instance.TXT.getTextFor(TextLN_Index.TX_NOTRANKED);
		}

		// This reads the level-up flag but leaves it set, so the main menu particles keep running
		// until the XP menu clears the flag.
		if (PlayerPrefs.GetInt(GC.INFO_NEW_LVL_UP) > 0)
		{
			MM_PanelXP.GetComponent<ParticleSystem2D>().StartGeneration();
		}
		else
		{
			MM_PanelXP.GetComponent<ParticleSystem2D>().StopGenerationAndKillAllParticles();
		}
	}

	public void RefreshProgressGraph()
	{
		/*
		 * THIS HAS TO BE OPTIMIZED. 
		 * DESTROY/CREATE USES TONS OF FPS
		 * A 0.1FPS SLOWER AT EACH REFRESH
		 */

		// MORBILLE MORBILLE
		foreach (RectTransform ch in GraphLines.GetComponentsInChildren<RectTransform>())
		{
			// GetComponentsInChildren also returns the container itself, and the name check keeps
			// it from being destroyed. Destroy takes effect at the end of the frame.
			if (ch.gameObject.name == "GLine")
				Destroy(ch.gameObject);
		}

		foreach (RectTransform ch in GraphPoints.GetComponentsInChildren<RectTransform>())
		{
			if (ch.gameObject.name == "GPoint")
				Destroy(ch.gameObject);
		}
		if (Singleton<GameRoot>.Instance.Game.GraphRes != null)
		{
			int nbRes = Singleton<GameRoot>.Instance.Game.GraphRes.Count;
			if (nbRes > 0)
			{
				// C'est moche mais pas d'autre moyen pour faire pop le graph lol
				if (nbRes == 1)
				{
					// A single result gets a leading 0 so there is a segment to draw. The insert
					// changes the shared list, so the zero stays there for later refreshes.
					Singleton<GameRoot>.Instance.Game.GraphRes.Insert(0, 0);
					nbRes++;
				}

				/*
				 * Calcul basé sur le 0 et le place total en pixels 
				 */
				float MaxHeight = GraphMax.transform.position.y - GraphOri.transform.position.y;
				// Results are treated as percentages of the space between GraphOri and GraphMax: a
				// value of 50 with a height of 200 px sits 100 px above the origin.
				float MaxWidth = GraphMax.transform.position.x - GraphOri.transform.position.x;
				// The first result is placed at x = 0 and only serves as the start of the first
				// segment; it gets no dot.
				Vector2 PrevPoint = new Vector2(0, Singleton<GameRoot>.Instance.Game.GraphRes[0] * MaxHeight / 100);

				for (int i = 1; i < nbRes; i++)
				{
					// X spreads points as i of nbRes-1 slices of MaxWidth. With nbRes = 4 the x
					// positions are 33%, 67% and 100%, while the start point sits at x = 0.
					Vector2 actPoint = new Vector2(((100.0f / (nbRes - 1)) * i) * MaxWidth / 100, Singleton<GameRoot>.Instance.Game.GraphRes[i] * MaxHeight / 100);

					// Each segment and dot is placed at the origin plus its offset. Lines are 2 px
					// wide, dots are 8 px, both in the same purple, and the dots use the origin
					// image's sprite.
					AddLine(GraphLines, new Vector2(GraphOri.transform.position.x + PrevPoint.x, GraphOri.transform.position.y + PrevPoint.y), new Vector2(GraphOri.transform.position.x + actPoint.x, GraphOri.transform.position.y + actPoint.y), 2.0f, new Color(163.0f / 255.0f, 59.0f / 255.0f, 255.0f / 255.0f));
					AddPoint(GraphPoints, new Vector2(GraphOri.transform.position.x + actPoint.x, GraphOri.transform.position.y + actPoint.y), 8.0f, new Color(163.0f / 255.0f, 59.0f / 255.0f, 255.0f / 255.0f), GraphOri.GetComponent<UnityEngine.UI.Image>().sprite);


					// The current point becomes the start of the next segment.
					PrevPoint = actPoint;
				}
			}
		}
	}

	public void UpgradeBonusGiant()
	{
		// Checks only skill points, not the level; the 10-level cap depends on UpdateBonusButton
		// disabling the button.
		int lvl = PlayerPrefs.GetInt(GC.BONUS_GIANT_LVL);
		int cost = GetBonusUpgradeCostForLVL(lvl);
		int pts = PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS);
		if (cost <= pts)
		{
			Singleton<GameRoot>.Instance.SND.PlayMagicWand();
			// Spends the cost, raises the level by one and refreshes the menu so the labels and
			// buttons show the new numbers.
			PlayerPrefs.SetInt(GC.BONUS_SKILL_POINTS, PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS) - cost);
			PlayerPrefs.SetInt(GC.BONUS_GIANT_LVL, lvl + 1);
			RefreshBonusMenuNumbers();
			// Moves the shared smoke effect to the upgraded row before playing it.
			XP_SmokePart.transform.position = XPGIANTD.transform.parent.transform.position;
			XP_SmokePart.GetComponent<ParticleSystem2D>().StartGeneration();
		}
	}
	

	public void UpgradeBonusSman()
	{
		// Same steps as UpgradeBonusGiant, using the superman level key and its row.
		int lvl = PlayerPrefs.GetInt(GC.BONUS_SUPERMAN_LVL);
		int cost = GetBonusUpgradeCostForLVL(lvl);
		int pts = PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS);
		if (cost <= pts)
		{
			Singleton<GameRoot>.Instance.SND.PlayMagicWand();
			PlayerPrefs.SetInt(GC.BONUS_SKILL_POINTS, PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS) - cost);
			PlayerPrefs.SetInt(GC.BONUS_SUPERMAN_LVL, lvl + 1);
			RefreshBonusMenuNumbers();
			XP_SmokePart.transform.position = XPSMANTD.transform.parent.transform.position;
			XP_SmokePart.GetComponent<ParticleSystem2D>().StartGeneration();
		}
	}

	public void UpgradeBonusMoney()
	{
		// Same steps as UpgradeBonusGiant, using the money level key and its row.
		int lvl = PlayerPrefs.GetInt(GC.BONUS_MONEY_LVL);
		int cost = GetBonusUpgradeCostForLVL(lvl);
		int pts = PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS);
		if (cost <= pts)
		{
			Singleton<GameRoot>.Instance.SND.PlayMagicWand();
			PlayerPrefs.SetInt(GC.BONUS_SKILL_POINTS, PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS) - cost);
			PlayerPrefs.SetInt(GC.BONUS_MONEY_LVL, lvl + 1);
			RefreshBonusMenuNumbers();
			XP_SmokePart.transform.position = XPMONEYTD.transform.parent.transform.position;
			XP_SmokePart.GetComponent<ParticleSystem2D>().StartGeneration();
		}
	}

	public void UpgradeBonusShield()
	{
		// Same steps as UpgradeBonusGiant, using the shield level key and its row.
		int lvl = PlayerPrefs.GetInt(GC.BONUS_SHIELD_LVL);
		int cost = GetBonusUpgradeCostForLVL(lvl);
		int pts = PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS);
		if (cost <= pts)
		{
			Singleton<GameRoot>.Instance.SND.PlayMagicWand();
			PlayerPrefs.SetInt(GC.BONUS_SKILL_POINTS, PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS) - cost);
			PlayerPrefs.SetInt(GC.BONUS_SHIELD_LVL, lvl + 1);
			RefreshBonusMenuNumbers();
			XP_SmokePart.transform.position = XPSHIELDTD.transform.parent.transform.position;
			XP_SmokePart.GetComponent<ParticleSystem2D>().StartGeneration();
		}
	}

	public void UpgradeBonusMagnet()
	{
		// Same steps as UpgradeBonusGiant, using the magnet level key and its row.
		int lvl = PlayerPrefs.GetInt(GC.BONUS_MAGNET_LVL);
		int cost = GetBonusUpgradeCostForLVL(lvl);
		int pts = PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS);
		if (cost <= pts)
		{
			Singleton<GameRoot>.Instance.SND.PlayMagicWand();
			PlayerPrefs.SetInt(GC.BONUS_SKILL_POINTS, PlayerPrefs.GetInt(GC.BONUS_SKILL_POINTS) - cost);
			PlayerPrefs.SetInt(GC.BONUS_MAGNET_LVL, lvl + 1);
			RefreshBonusMenuNumbers();
			XP_SmokePart.transform.position = XPMAGNETTD.transform.parent.transform.position;
			XP_SmokePart.GetComponent<ParticleSystem2D>().StartGeneration();
		}
	}

	public void ShowMainMenu()
	{
		// REFRESH NUMBER ON MENU (FAKE)
		RefreshMainMenuNumbers();

		// HIDE OTHER MENUS
		if (CreditMenuActive) HideCreditMenu();
		// Each Hide runs only if its flag is set. On the first call from Start every flag is still
		// true, so every other screen is really deactivated.
		if (XPMenuActive) HideXPMenu();
		if (InGameInterfaceActive) HideInGameInterface();
		if (EndMenuActive) HideEndMenu();
		if (LoadingMenuActive) HideLoadingMenu();



		// SHOT MAIN MENU
		if (!MainMenuActive)
		{
			MainMenuPanel.SetActive(true);
			MainMenuActive = true;
		}
		// The graph is redrawn after the main menu is active, so it reflects the latest GraphRes.
		RefreshProgressGraph();
	}

	public void HideMainMenu()
	{
		if (MainMenuActive)
		{
			MainMenuPanel.SetActive(false);
			MainMenuActive = false;
		}
	}

	public void ShowInGameInterface()
	{
		// SHOW IN GAME HUD
		// HIDE OTHER MENUS
		if (CreditMenuActive) HideCreditMenu();
		if (MainMenuActive) HideMainMenu();
		if (XPMenuActive) HideXPMenu();
		if (EndMenuActive) HideEndMenu();
		if (LoadingMenuActive) HideLoadingMenu();

		// The setup below runs only when the HUD was hidden. Resuming while it is already shown
		// does not recalibrate the camera or restart the music.
		if (!InGameInterfaceActive)
		{
			// CALIBRAGE
			Singleton<GameRoot>.Instance.Cam.CalibrateCamRot();

			// ON CACHE VIA ANIM LE PANEL
			HidePanelNoAnim(PanelRank, 144.0f);
			// The panels are parked just past their hide targets (144 against 128, 119 against
			// 118). The hide slide leaves them there, and the show slide brings them in once they
			// are needed.
			HidePanelNoAnim(PanelPrev, 119.0f);
			HidePanelNoAnim(PanelNext, 119.0f);
			MENDURLBLOCK.SetActive(false);
			InGameInterfacePanel.SetActive(true);
			InGameInterfaceActive = true;
			Singleton<GameRoot>.Instance.SND.PlayGameMusic();
		}
	}

	public void HideInGameInterface()
	{
		if (InGameInterfaceActive)
		{
			InGameInterfacePanel.SetActive(false);
			InGameInterfaceActive = false;
		}
	}

	public void HideXPMenu()
	{
		if (XPMenuActive)
		{
			XPMenuPanel.SetActive(false);
			XPMenuActive = false;
		}
	}

	public void ShowXPMEnu()
	{
		// REFRESH NUMBERS !!
		RefreshBonusMenuNumbers();

		// HIDE OTHER MENUS
		if (CreditMenuActive) HideCreditMenu();
		if (MainMenuActive) HideMainMenu();
		if (InGameInterfaceActive) HideInGameInterface();
		if (EndMenuActive) HideEndMenu();
		if (LoadingMenuActive) HideLoadingMenu();

		if (!XPMenuActive)
		{
			XPMenuPanel.SetActive(true);
			XPMenuActive = true;
		}

	}

	public void ShowEndMenu(int EndMode, int xp, int wr, int flr)
	{
		// The contents are filled before the panel appears, so it never shows stale values.
		RefreshEndMenu(EndMode, xp, wr, flr);

		// HIDE OTHER MENUS
		if (CreditMenuActive) HideCreditMenu();
		if (MainMenuActive) HideMainMenu();
		if (InGameInterfaceActive) HideInGameInterface();
		if (XPMenuActive) HideXPMenu();
		if (LoadingMenuActive) HideLoadingMenu();

		if (!EndMenuActive)
		{
			EndMenuPanel.SetActive(true);
			EndMenuActive = true;
		}
	}

	/*
	 * Called when leaving the scene
	 * We should destroy the picture here
	 * to admit its better than memory/string saving
	 */
	public void HideEndMenu()
	{
		if (EndMenuActive)
		{
			// Releases the screenshot texture each time the end menu closes; RefreshEndMenu
			// creates a new one when it needs it.
			if (ScreenShotTexture != null)
				Destroy(ScreenShotTexture);
			EndMenuPanel.SetActive(false);
			EndMenuActive = false;
		}
	}

	public void ShowCreditMenu()
	{
		// Unlike the other Show methods, the credits screen refreshes no values.
		if (MainMenuActive) HideMainMenu();
		if (InGameInterfaceActive) HideInGameInterface();
		if (XPMenuActive) HideXPMenu();
		if (EndMenuActive) HideEndMenu();
		if (LoadingMenuActive) HideLoadingMenu();

		if (!CreditMenuActive)
		{
			CreditPanel.SetActive(true);
			CreditMenuActive = true;
		}
	}

	public void HideCreditMenu()
	{
		if (CreditMenuActive)
		{
			CreditPanel.SetActive(false);
			CreditMenuActive = false;
		}
	}

	public void ShowLoadingMenu()
	{
		// Hides every other screen before the loading panel appears.
		if (CreditMenuActive) HideCreditMenu();
		if (MainMenuActive) HideMainMenu();
		if (InGameInterfaceActive) HideInGameInterface();
		if (XPMenuActive) HideXPMenu();
		if (EndMenuActive) HideEndMenu();

		if (!LoadingMenuActive)
		{
			LoadingMenu.SetActive(true);
			LoadingMenuActive = true;
		}
	}

	public void HideLoadingMenu()
	{
		if (LoadingMenuActive)
		{
			LoadingMenu.SetActive(false);
			LoadingMenuActive = false;
		}
	}

	// ADS FUNCS
	private void AdReward()
	{
		if (WatchedAdForXp)
		{
			// The XP reward equals a quarter of the next-level XP, matching the amount shown in
			// the XP menu, and GAME_LEFTFORAD is set to 2.
			PlayerPrefs.SetInt(GC.GAME_LEFTFORAD, 2);
			GameAnalytics.NewDesignEvent("RewardForXp");
			Singleton<GameRoot>.Instance.Game.giveXPRewardForAd(PlayerPrefs.GetInt(GC.PLAYER_XP_NEXTLVL) / 4);
		}
		else if (WatchedAdForContinue)
		{
			// A finished continue-ad sets GAME_LEFTFORAD to 1, makes the next start floor the
			// floor where the player died, revives the avatar and rebuilds the level.
			PlayerPrefs.SetInt(GC.GAME_LEFTFORAD, 1);
			GameAnalytics.NewDesignEvent("RewardForContinue");
			PlayerPrefs.SetInt(GC.DAILYCONTESTS_NEXTSTARTFROMFLOOR, Singleton<GameRoot>.Instance.Game.GetDieAt());
			Singleton<GameRoot>.Instance.Avatar.GetComponent<ThirdPersonController>().Resurect();
			Singleton<GameRoot>.Instance.Flz.ResetLevel(Singleton<GameRoot>.Instance.Game.LevelSeed);
		}
		// REFRESH PROGRESS
		Singleton<GameRoot>.Instance.NET.Start();
	}

	private void NoAdReward()
	{
	}

	private void AdProblem()
	{
	}

	public void ShowRewardedAd()
	{
		// Shows the ad only when one is ready. Otherwise no callback runs and no reward is given.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
			Advertisement.Show("rewardedVideo", options);
		}
	}

	void HandleShowResult(ShowResult result)
	{
		// Only a finished ad leads to AdReward. Skipped and failed results only reach the empty
		// handlers and a log line.
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				AdReward();
				break;
			case ShowResult.Skipped:
				NoAdReward();
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				AdProblem();
				Debug.LogError("The ad failed to be shown.");
				break;
		}
	}


	public void RateTheGame()
	{
		// Hands the request to GameRoot, which opens the app's rating page.
		Singleton<GameRoot>.Instance.OpenRateApp();
	}

	public void FollowMeTwitter()
	{
		// Hands the request to GameRoot, which opens the social profile link.
		Singleton<GameRoot>.Instance.OpenMyTwitterProfileInApp();
	}
}
