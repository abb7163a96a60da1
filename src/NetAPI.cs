/*
 * Registers a player id with the game server, syncs the contest clock through a server check, and
 * during endless play keeps posting the player's height score to a score service. All three
 * requests are WWW objects polled from Update. Each send sets a busy flag and a field, and the
 * matching answer method clears them once the request is done. Registration must succeed before
 * any server check is sent. The check sets the clock, level seed, score refresh interval and the
 * menu shown. The score answer feeds the player's rank and other players' tiles back to the game.
 */
using UnityEngine;
using System;
using System.Text;
using SimpleJSON;
public class NetAPI : MonoBehaviour
{
	
	private bool OnlineModeReady=false;
	/// <summary>
	/// Set from the stored registered flag in Start or by an ok register answer; server checks wait
	/// for it.
	/// </summary>
	private bool UIDReady=false;
	/// <summary>
	/// True while a score request is in flight; Update then polls for its answer instead of sending
	/// another.
	/// </summary>
	private bool SyncingRedis=false;
	private bool InOnlineGame=false;
	/// <summary>
	/// Seconds between score requests, replaced by the server's RedisRefresh value after a
	/// successful check.
	/// </summary>
	private float redisRefreshRate = 1;
	/// <summary>
	/// Set by a successful server check; after that Update sends no checks on its own, and only
	/// TimesUp starts them.
	/// </summary>
	private bool ClockSync = false;
	private bool SrvChecking = false;	
	
	/// <summary>
	/// Time.time before which Update sends no new server check; zero lets the first one go out as
	/// soon as registration is done.
	/// </summary>
	private float SrvCheckTimer;
	/// <summary>
	/// Last height score encoded into latestScoreUrl, so the URL is rebuilt only when the score
	/// changes.
	/// </summary>
	private int latestScoreSent = -1;
	private string latestScoreUrl = string.Empty;
	private float SyncingRedisTimer;
	
	private WWW RedisData;
	private WWW checkUid;
	private WWW SrvCheck;	
	
	
	private void resetWWWObj(WWW obj){
		if(obj!=null){
			obj.Dispose ();
		}
		obj=null;
	}
	
	public void Start() {
		
		OnlineModeReady=false;
		UIDReady=false;
		SyncingRedis=false;
		InOnlineGame=false;
		ClockSync = false;
		SrvChecking=false;		
		
		SrvCheckTimer=0;
		SyncingRedisTimer=0;
		
		redisRefreshRate = 1;
		
		resetWWWObj (SrvCheck);resetWWWObj (checkUid);resetWWWObj (RedisData);
		// The fields are cleared here after disposal, so Update sees no pending request and starts
		// each flow anew.
		SrvCheck = null;checkUid = null;RedisData = null;
		
		print ("UID:"+ PlayerPrefs.GetString (GC.PLAYER_UID));
		
		// A stored registered flag skips registration and reuses the stored id.
		if (PlayerPrefs.GetInt (GC.PLAYER_REGISTERED) == 1) 
		{				
			UIDReady = true;
		}
		
		Singleton<GameRoot>.Instance.GUI.ShowLoadingMenu();
	}
	
	/// <summary>
	/// Lets other code ask for a fresh server check once the clock is synced; ignored before
	/// registration or while a check is pending.
	/// </summary>
	public void TimesUp()
	{
		if(UIDReady && ClockSync && !SrvChecking)
			GetSrvCheck();
	}
	

	
	
	
	
	
	
	
	
	
	
	
	private void Update() {
		
		if(!UIDReady && checkUid != null && checkUid.isDone)
			GetUidAnswer ();
		else if(!UIDReady && checkUid == null)
			RegisterUID ();
		
		// Before the clock is synced, checks repeat whenever the timer has passed; once synced,
		// only TimesUp starts them.
		if(UIDReady && !ClockSync && !SrvChecking && Time.time > SrvCheckTimer)
			GetSrvCheck ();
		else if(SrvChecking && SrvCheck != null && SrvCheck.isDone)
			GetSrvCheckAnswer ();
		
		//CHECK REDIS
		if( Singleton<GameRoot>.Instance.Game.isEndlessNormal && !SyncingRedis && Time.time > SyncingRedisTimer)
			RefreshRedisData();
		else if(SyncingRedis && RedisData != null && RedisData.isDone)
			GetRedisAnswer ();

	}
	
	
	/// <summary>
	/// Builds a candidate id from at most the first 8 characters of the device identifier, plus
	/// day, hour, minute and second as two digits each; an identifier starting ABCDEFGH on day 7 at
	/// 14:05:09 gives ABCDEFGH07140509.
	/// </summary>
	private string getDeviceIdWithDateForLastDigits()
	{
		//UIDgeneration
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		int devIdLen = deviceId.Length;
		if (devIdLen>8) {
			deviceId = deviceId.Substring(0,8);
		}
		deviceId = deviceId + System.DateTime.Now.Day.ToString("00");
		deviceId = deviceId + System.DateTime.Now.Hour.ToString("00");
		deviceId = deviceId + System.DateTime.Now.Minute.ToString("00");
		deviceId = deviceId + System.DateTime.Now.Second.ToString("00");
		
		return deviceId;
	}
	
	/// <summary>
	/// Each of the nb characters is, with even odds, a digit 0 to 9 or an uppercase letter A to Z.
	/// </summary>
	private string getRandChar(int nb)
	{
		string str = string.Empty;
		for (int i = 0; i < nb; i++) {
				if(UnityEngine.Random.Range(0f,100f)>50f)
					str += string.Empty+ ((int)UnityEngine.Random.Range (0,9.9f));	
				else
					str += string.Empty+ ((char)(65+(int)UnityEngine.Random.Range (0,25.9f)));	
		}
		return str;
	}
	
	//send the current height score and get rank and other players in answer
	private void RefreshRedisData()
	{
		SyncingRedis=true;
		
		// Score is the avatar's height divided by 0.6, truncated; when it has not changed, the
		// previous URL is sent again with the same random characters.
		if(latestScoreSent != (int)(Singleton<GameRoot>.Instance.Avatar.transform.position.y / 0.6f))
		{
			
		
			latestScoreSent = (int)(Singleton<GameRoot>.Instance.Avatar.transform.position.y / 0.6f);
			int score 		= latestScoreSent;
			// Splits the score into decimal digits; for 12345 they are 1, 2, 3, 4, 5, with total
			// 15.
			int ScoreU10000 = score/10000;
			int ScoreU1000 	= (score-(ScoreU10000*10000))/1000;
			int ScoreU100 	= (score-(ScoreU10000*10000+ScoreU1000*1000))/100;
			int ScoreU10 	= (score-(ScoreU10000*10000+ScoreU1000*1000+ScoreU100*100))/10;
			int ScoreU1 		= (score-(ScoreU10000*10000+ScoreU1000*1000+ScoreU100*100+ScoreU10*10));
			int total 		= ScoreU10000+ScoreU1000+ScoreU100+ScoreU10+ScoreU1;


			latestScoreUrl = string.Empty+PlayerPrefs.GetString (GC.PLAYER_UID);
			// Each segment puts a digit between random characters; the first two also carry the
			// digit total and 45 minus it, so 12345 sends 15 and 30.
			latestScoreUrl += "/"+getRandChar (1)+total.ToString ("00")+getRandChar (3)+ScoreU10000+getRandChar (1);
			latestScoreUrl += "/"+getRandChar (1)+(45-total).ToString ("00")+getRandChar (3)+ScoreU1000+getRandChar (1);
			latestScoreUrl += "/"+getRandChar (6)+ScoreU100+getRandChar (1);
			latestScoreUrl += "/"+getRandChar (6)+ScoreU10+getRandChar (1);
			latestScoreUrl += "/"+getRandChar (6)+ScoreU1+getRandChar (1);
		
			
		}
		RedisData = new WWW ("http://scores.example/update/"+latestScoreUrl);
	
	}
	
	private void GetRedisAnswer()
	{
		if (RedisData != null) 
		{
			if (RedisData.isDone ) 
			{
				// Whether it fails or a reply is parsed, the request is dropped and the next one
				// is scheduled redisRefreshRate seconds later.
				if (!string.IsNullOrEmpty(RedisData.error)) 
				{
					print("Error downloading: " + RedisData.error);
					SyncingRedis = false;
					RedisData = null;
					SyncingRedisTimer = Time.time + redisRefreshRate;
				}
				else
				{
					JSONNode rdsdata = JSON.Parse(RedisData.text);
					// Either key may be absent; each key found updates only its own part of the
					// game.
					if(rdsdata["rank"] != null)
						Singleton<GameRoot>.Instance.Game.UpdateLatestKnownRank(rdsdata["rank"].AsInt);
					if(rdsdata["others"] != null)
						Singleton<GameRoot>.Instance.AvaTiles.UpdateTiles(rdsdata["others"].AsArray);
					
					SyncingRedis = false;
					RedisData = null;
					SyncingRedisTimer = Time.time + redisRefreshRate;
				}
			}
			
		}
	}
	
	
	
	
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// The candidate id is stored before it is posted, so the stored id is the last one tried until
	/// the server accepts one.
	/// </summary>
	public void RegisterUID()
	{
		WWWForm regUidForm = new WWWForm();
		PlayerPrefs.SetString (GC.PLAYER_UID, getDeviceIdWithDateForLastDigits () );
		
		print("Registering UID:" +PlayerPrefs.GetString (GC.PLAYER_UID));
					
		regUidForm.AddField ("puid", PlayerPrefs.GetString (GC.PLAYER_UID) );	
		checkUid = new WWW ("http://game.example/UFZ/Register.php", regUidForm);	
	}
	private void GetUidAnswer()
	{
		if(checkUid != null && checkUid.isDone)
		{
			JSONNode answer = JSON.Parse (checkUid.text);
			if(answer != null && answer["ok"] != null)
			{
				UIDReady = true;
				checkUid = null;
				PlayerPrefs.SetInt (GC.PLAYER_REGISTERED, 1);
			}
			// A failed request has no answer and is retried as an error is.
			else if(answer == null || answer["error"] != null)
			{
				checkUid = null;				
				RegisterUID();
			}
			else if(answer["UIDTaken"] != null)
			{
				RegisterUID();
			}
		}
	}
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	/// ////////////////////////CHECKSRV//////////////////
	
	private void GetSrvCheck()
	{
		// Marks a check in flight, so neither Update nor TimesUp sends a second one before
		// GetSrvCheckAnswer clears it.
		SrvChecking=true;
		print("Checking Srv");
			
		WWWForm checkForm = new WWWForm();
		checkForm.AddField ("puid", PlayerPrefs.GetString (GC.PLAYER_UID) );
		SrvCheck = new WWW ("http://game.example/UFZ/Check.php",checkForm);
		
	}
	
	//GET ANSWER FROM CHECKSRV
	private void GetSrvCheckAnswer()
	{
			
		if(SrvCheck != null && SrvCheck.isDone)
		{
			JSONNode answer = JSON.Parse (SrvCheck.text);
			// A ContestId marks a full answer: it sets the time left, seeds the level with the
			// contest id and sets the score refresh interval.
			if(answer != null && answer["ContestId"] != null)
			{
				ClockSync=true;
				
				Singleton<GameRoot>.Instance.Game.SetSyncTime(answer["HLeft"].AsInt, answer["MLeft"].AsInt, answer["SLeft"].AsInt);
				Singleton<GameRoot>.Instance.Game.UpdateLevelSeed(answer["ContestId"].AsInt);
				redisRefreshRate = answer["RedisRefresh"].AsFloat;
				
				if(answer["Results"] != null)
				{
					Singleton<GameRoot>.Instance.Game.GraphRes.Clear();
					JSONArray results = answer["Results"].AsArray;
					float valRank;
					float valNb;
					float percentRank;
					
					// Each result becomes a percentile for the graph: with 99 players each rank is
					// worth 100/(99+1)=1, so rank 1 gives 100 and rank 50 gives 51. The first
					// entry also sets the latest results shown.
					for (int i = 0; i < results.Count; i++) 
					{
						if(i==0)//Get Local Rank
							Singleton<GameRoot>.Instance.GUI.UpdateLatestResults(results[i]["rankGlobal"].AsInt, results[i]["nbPlayersGlobal"].AsInt);
							
						valNb = 100.0f/(results[i]["nbPlayersGlobal"].AsInt+1.0f);
						valRank = (results[i]["rankGlobal"].AsInt-1);
						percentRank = (100-valRank*valNb);
						
						Singleton<GameRoot>.Instance.Game.GraphRes.Add(percentRank);
					}
				}
				
				
				// The stored value picks the screen to return to: 1 gives the in-game interface, 2
				// the XP menu, and either is reset to 0; any other value shows the main menu.
				if(PlayerPrefs.GetInt (GC.GAME_LEFTFORAD) == 1)
				{
					Singleton<GameRoot>.Instance.GUI.ShowInGameInterface();
					PlayerPrefs.SetInt(GC.GAME_LEFTFORAD, 0);
				}
				else if(PlayerPrefs.GetInt (GC.GAME_LEFTFORAD) == 2)
				{
					Singleton<GameRoot>.Instance.GUI.ShowXPMEnu();				
					PlayerPrefs.SetInt(GC.GAME_LEFTFORAD, 0);
				}
				else{
				
					Singleton<GameRoot>.Instance.GUI.ShowMainMenu();
				
				}
				
				
				
			}			
			else if (answer != null && answer["Wait"] != null)
			{
				// Wait and CallAgain only delay the next check. Any other reply, or a failed
				// request, leaves the timer as it is, so a retry comes as soon as it has passed.
				SrvCheckTimer = Time.time + 5;
			}	
			else if (answer != null && answer["CallAgain"] != null)
			{
				SrvCheckTimer = Time.time + 15;
			}	
			// Cleared for every finished request, whatever the reply, so the next check depends
			// only on the timer or on TimesUp.
			SrvChecking = false;
		}
	}//:End GetCheckSrv
	
	
	
	
	
	
	
	
	
	
	
}
