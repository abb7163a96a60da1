/*
 * Builds the game's shared services on this GameObject when it wakes, then responds to app
 * lifecycle events. Awake runs initialize, which adds each service component here, finds the
 * "Avatar" and "Canvas" objects by name and picks a text language. Other scripts reach these
 * services through GameRoot.Instance, as JumpPartPool does for Avatar. Pausing hands off to Game,
 * and resuming starts NET again.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using GameAnalyticsSDK;

public class GameRoot : Singleton<GameRoot>
{
	public bool ShadowEnabled = true;

	private bool isLeaving = false;

	private bool GRinitialized = false;

	public GameObject Avatar;

	public FloorZ Flz;

	public SOUND SND;

	public JumpPartPool JumpPool;

	public CamScript Cam;

	public float PlayerHighestPos = 0;

	public GUIScript GUI;

	public GameData Game;

	public NetAPI NET;

	public TextLanguage TXT;

	public AvaTileClass AvaTiles;

	/// <summary>
	/// Protected, so code outside the class hierarchy cannot create instances with new.
	/// </summary>
	protected GameRoot(){}


	public void Include()
	{


	}

	void initialize()
	{

		isLeaving = false;

		PlayerHighestPos = 0;

		Avatar = GameObject.Find("Avatar"); 

		Flz = this.gameObject.AddComponent<FloorZ>();

		SND = this.gameObject.AddComponent<SOUND>();

		JumpPool = this.gameObject.AddComponent<JumpPartPool>();

		Cam = this.gameObject.AddComponent<CamScript>();

		// If no object named "Canvas" exists, Find returns null and the GetComponent call throws.
		GUI = GameObject.Find("Canvas").GetComponent<GUIScript>();

		Game = this.gameObject.AddComponent<GameData>();

		NET = this.gameObject.AddComponent<NetAPI>();

		AvaTiles = this.gameObject.AddComponent<AvaTileClass>();

		TXT = this.gameObject.AddComponent<TextLanguage>();

		GUI.GAObj.SetActive(true);

		// Each of the three Chinese system languages selects "CN", French selects "FR", and every
		// other language falls back to "US". TXT must be added first.
		if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseTraditional || Application.systemLanguage == SystemLanguage.ChineseSimplified)
		{
			TXT.setCurrentLn("CN");
		}
		else
			if (Application.systemLanguage == SystemLanguage.French)
		{
			TXT.setCurrentLn("FR");
		}
		else
		{
			TXT.setCurrentLn("US");
		}

		GRinitialized = true;

	}

	/// <summary>
	/// Unity passes true when the app pauses and false when it resumes.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{

		if (!pauseStatus)
		{

			NET.Start();


		}
		else
		{

			Game.GoingToBackground();

		}


	}

	// Use this for initialization
	void Awake()
	{
		initialize();
	}

	public void Start()
	{
	}


	public void OnApplicationQuit()
	{
		if (this != null && !isLeaving)
		{
			isLeaving = true;

		}
	}

	public void DisableShadow()
	{
		// The flag makes this a one-time change, so later calls skip the scene search. An object
		// named "Light" with a Light component must exist.
		if (ShadowEnabled)
		{
			GameObject.Find("Light").GetComponent<Light>().shadows = LightShadows.None;
			ShadowEnabled = false;
		}
	}

	public void OpenMyTwitterProfileInApp()
	{
		// Logs a GameAnalytics design event before leaving the app for an external URL;
		// OpenRateApp does the same.
		GameAnalytics.NewDesignEvent("OpenTwitter:MyAccount");
		Application.OpenURL("twitter:///user?screen_name=example_dev");
	}
	public void OpenRateApp()
	{
		GameAnalytics.NewDesignEvent("RateApp");
		Application.OpenURL("market://details?id=com.example.UpFloorZ");
	}


}
