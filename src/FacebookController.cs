/*
 * Keeps a single Facebook controller alive across scenes. It initialises Facebook and PlayFab in
 * Awake and signs into PlayFab anonymously in Start. On Facebook login it links the account to
 * PlayFab, grants a one-time reward, and requests the player's picture, info, score and friends.
 * Scores are stored on Facebook as one unsigned number packing the level and the score. The
 * friends list is rebuilt with the player's own record, Self, added and sorted by score. Events
 * tell listeners when logins, pictures, scores and friends arrive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using System;
using VelteNor.Analytics.Events;

public class FacebookController : MonoBehaviour
{
	public delegate void PSSocialEvent();
	public event PSSocialEvent LoggedInEvent;
	public delegate void GotPictureHandler(FacebookUserData user, Texture texture);
	public event GotPictureHandler GotPictureEvent;
	public event PSSocialEvent GotFriendsEvent;
	public event PSSocialEvent GotMyScoreEvent;
	public event PSSocialEvent LoggedOutEvent;

	/// <summary>
	/// These reward values are applied only on the first login ever, which OnLoggedIntoFacebook
	/// detects through a saved flag.
	/// </summary>
	public int LoginRewardCoins = 5000;
	public int LoginRewardDiamonds = 10;
	public int LoginRewardShields = 10;
	public string LoginRewardCostumeName = "PixelCostume";

	/// <summary>
	/// The list is replaced wholesale by GetFriendsDataComplete and cleared on logout. After a
	/// successful fetch it also holds Self.
	/// </summary>
	private List<FacebookUserData> m_facebookFriends = new List<FacebookUserData>();
	/// <summary>
	/// This flag stops a second friends request from starting while one is in flight. It is cleared
	/// at the start of the callback, including on error.
	/// </summary>
	private bool m_busyGettingFriends = false;
	public List<FacebookUserData> FacebookFriendsList {get{ return m_facebookFriends;}}

	[HideInInspector]
	public LeaderboardPanel LeaderboardScript;
	
	/// <summary>
	/// Self is one shared object. It is appended to the friends list itself, so later changes to
	/// its score or level show up in the list too.
	/// </summary>
	public static FacebookUserData Self = new FacebookUserData();

	public static FacebookController Instance = null;

	void Awake ()
	{	
		// Only the first instance does any setup. Any later copy stays inert, and its Start
		// returns early.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(this);
			// Seeds Self from the local save so the leaderboard has values before any Facebook
			// data arrives.
			SetDefaultFacebookScore();
			PlayFabController.InitialisePlayFab();
			AddToLog("Initialising Facebook...");
			// FacebookInitComplete handles a session that is already logged in when the SDK
			// starts.
			FB.Init(FacebookInitComplete);
		}
	}

	void Start()
	{
		if (Instance != this)
		{
			return;
		}
		PlayFabController.LoginAnonymously();
		// Send beginning-game telemetry
		MonoSingleton<Game>.inst.SendAllSessionBeginTelemetry();
	}

	private void AddToLog(string message)
	{
	}
		
	static void SetDefaultFacebookScore()
	{
		Self.DisplayName = Localization.Get("text_me");
		Self.Score = SaveGame.GetHighScore();
		Self.Level = SaveGame.GetLevel();
	}

	private void FacebookInitComplete()
	{
		AddToLog("Facebook init complete, logged in = " + FB.IsLoggedIn);
		if (FB.IsLoggedIn)
		{
			// Already logged in!
			OnLoggedIntoFacebook();
		}
	}

	public void LoginToFacebook()
	{
		if (!FB.IsLoggedIn)
		{
			AddToLog("Facebook login request - not yet logged in, calling FB.Login now");
			// The permissions are requested in one comma-separated string. The outcome is handled
			// in FBLoginCallback.
			FB.Login("public_profile,user_friends,publish_actions", FBLoginCallback);
		}
		else
		{
			AddToLog("Facebook login request - already logged in");
		}
	}

	void FBLoginCallback(FBResult result)
	{
		// If there is no error but the user is not logged in, as after a cancel, nothing happens.
		if (result.Error != null)
		{
			AddToLog("Facebook failed to login: " + result.Error);
		}
		else if(FB.IsLoggedIn)
		{
			AddToLog("Facebook login callback triggered, calling OnLoggedIntoFacebook");
			OnLoggedIntoFacebook();
		}
	}

	public void OnLoggedIntoFacebook()
	{
		AddToLog("OnLoggedIntoFacebook()- triggering logged in events");

		// Linking happens here only if the PlayFab login has already finished.
		if (PlayFabController.PlayFabLoggedIn)
		{
			LinkFacebookToPlayfab ();
		}

		// The flag is set before any reward is granted, so the reward is given at most once per
		// save.
		if (!SaveGame.GetLoggedIntoFacebookOnce())
		{
			SaveGame.SetLoggedIntoFacebookOnce ();
			// Give the user some coins
			MonoSingleton<StatsManager>.inst.AddTotalCoins (LoginRewardCoins);
			MonoSingleton<StatsManager>.inst.AddTotalDiamonds (LoginRewardDiamonds);
			// Saves the new coins and diamonds straight away rather than waiting for a later save.
			MonoSingleton<StatsManager>.inst.SaveCurrencyNow ();
			SaveGame.SetCostumeBought (LoginRewardCostumeName);
			if (PanelController.Instance != null) {
				PanelController.Instance.ShowFacebookRewardDialog ();
			}

			// Report the achievement
			Achievements.CompleteAchievement(Achievements.m_achievementLoggedIntoFacebookOnce);

			// Report that we got the reward
			var ev = new CurrencyLedgerEvent("logged_into_facebook_once", true, 5, "logged_into_facebook_once", 1);
			ev.Send();
		}

		// Player data and friends are fetched again on every login, including a session restored
		// at startup.
		GetFacebookData();
		if (LoggedInEvent != null)
		{
			AddToLog("Facebook calling LoggedInEvent");
			LoggedInEvent();
		}
	}

	public void LogoutOfFacebook()
	{
		AddToLog("Logging out of Facebook");
		FB.Logout ();
		// The friends list is emptied at once, before the SDK reports that logout is complete.
		m_facebookFriends.Clear ();
		StartCoroutine (CallEventWhenFullyLoggedOut());
	}

	System.Collections.IEnumerator CallEventWhenFullyLoggedOut()
	{
		// Wait until we're fully logged out, then call the event
		if (LoggedOutEvent != null)
		{
			// Polls every 0.25 seconds until the SDK no longer reports a login. If LoggedOutEvent
			// had no subscribers when the coroutine started, it ends without waiting, and later
			// subscribers are not called.
			while (FB.IsLoggedIn)
			{
				yield return new WaitForSeconds(0.25f);
			}
			AddToLog("Facebook fully logged out, calling LoggedOutEvent");
			LoggedOutEvent();
		}
	}

	// FB -> PlayFab
	public void LinkFacebookToPlayfab()
	{
		PlayFab.ClientModels.LinkFacebookAccountRequest req = new PlayFab.ClientModels.LinkFacebookAccountRequest {
			AccessToken = FB.AccessToken
		};
		// Sends the current Facebook access token, so this must run after the Facebook login.
		PlayFab.PlayFabClientAPI.LinkFacebookAccount(req, OnPlayFabLinkWithFBResult, OnPlayFabLinkWithFBError);
	}

	private void OnPlayFabLinkWithFBResult(PlayFab.ClientModels.LinkFacebookAccountResult result)
	{
		PlayFab.ClientModels.GetFriendsListRequest req = new PlayFab.ClientModels.GetFriendsListRequest();
		// A failed friends request has no error handler here.
		PlayFab.PlayFabClientAPI.GetFriendsList(req, GotPlayFabFriends, null);
	}

	private void GotPlayFabFriends(PlayFab.ClientModels.GetFriendsListResult result)
	{
	}

	private void OnPlayFabLinkWithFBError(PlayFab.PlayFabError error)
	{
		AddToLog ("--- PLAYFAB: Could not link Facebook account: " + error.ErrorMessage + " - details (if any) follow below...");
		if (error.ErrorDetails != null)
		{
			// ErrorDetails maps each key to a list of messages, and every message is logged under
			// its key.
			foreach (string key in error.ErrorDetails.Keys)
			{
				AddToLog ("--- " + key + " ---");
				foreach (string message in error.ErrorDetails[key])
				{
					AddToLog (message + "\n");
				}
			}
		}
	}
	
	/// <summary>
	/// The three requests run independently, so their callbacks can arrive in any order. The
	/// friends request is skipped while one is still pending.
	/// </summary>
	private void GetFacebookData()
	{
		// Get and save our profile picture
		LoadPictureAPI( FacebookUtil.GetPictureURL("me", 64, 64), GotMyPicture );

		// Get and save our info
		FB.API("/me", Facebook.HttpMethod.GET, GotMyInfo);

		// Get and save our score
		FB.API("/me/scores", Facebook.HttpMethod.GET, GotMyScore);

		// Retrieve our top friends
		if (!m_busyGettingFriends)
		{
			// only run this once...
			m_busyGettingFriends = true;
			// Asks only for id, name and score, which are the fields GetFriendsDataComplete reads.
			FB.API("/me/friends?fields=id,name,score", Facebook.HttpMethod.GET, GetFriendsDataComplete, new Dictionary<string, string>());
		}
	}
	
	//
	// SELF - PICTURE
	//
	void GotMyPicture(Texture texture)
	{
		// The texture is stored on Self before listeners are told, so handlers can read it either
		// way.
		Self.Picture = texture;
		if(GotPictureEvent != null)
		{
			AddToLog("Facebook calling GotPictureEvent for myself ('" + Self.DisplayName + "')");
			GotPictureEvent(Self, texture);
		}
	}
	
	//
	// SELF - INFO
	//
	static void GotMyInfo(FBResult result)
	{
	}
	
	//
	// SELF - SCORE
	//
	void GotMyScore(FBResult result)
	{
		// On error the method returns early, so GotMyScoreEvent fires only after a successful
		// read.
		if(result.Error != null)
		{
			Debug.LogWarning("Facebook GotMyScore error! Details: '" + result.Error + "'");
			return;
		}
		else
		{
			Self.Score = ParseScore(Json.Deserialize(result.Text));
			int encodedScore = ParseScore(Json.Deserialize(result.Text));
			int level; int score;
			// The posted value holds the level in its top 7 bits and the score in its lower 25
			// bits. For example, 100664296 decodes to level 3 and score 1000.
			DecodeFBScore(encodedScore, out level, out score);
			Self.Level = level;
			Self.Score = score;
			
			int localBest = SaveGame.GetHighScore();
			int localLevel = SaveGame.GetLevel();

			bool needToUpdateFB = false;
			
			// Wrong score locally saved? Update FB:
			if (localBest > Self.Score) {
				Self.Score = localBest;
				needToUpdateFB = true;
			}
			if (localLevel > Self.Level) {
				Self.Level = localLevel;
				needToUpdateFB = true;
			}
			if (needToUpdateFB)
				PostScore(Self.Score, Self.Level);
		}	

		if (GotMyScoreEvent != null)
		{
			AddToLog("Facebook calling GotMyScoreEvent");
			GotMyScoreEvent();
		}
	}

	private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		// Yielding the WWW object waits until the download finishes before the texture is read.
		yield return www;

		callback(www.texture);
	}
	
	public delegate void LoadPictureCallback(Texture texture);
	
	// Picture is API, for friends
	public void LoadPictureAPI(string url, LoadPictureCallback callback)
	{
		// Works in two steps: the Graph call returns JSON holding the image URL, then a coroutine
		// downloads the image. If the call fails, the callback is never invoked.
		FB.API(url, Facebook.HttpMethod.GET, result =>
		       {
			if (result.Error != null)
			{
				return;
			}
			string photoURL = FacebookUtil.DeserializePictureURLString(result.Text);
			StartCoroutine(LoadPictureEnumerator(photoURL, callback));
		});
	}
	
	// Picture is URL
	public void LoadPictureURL(string url, LoadPictureCallback callback)
	{
		StartCoroutine(LoadPictureEnumerator(url, callback));
	}
	
	void PlayerInfoCallback(FBResult result)
	{
		if (result.Error != null)
		{
			return;
		}
	}
	
	/// <summary>
	/// Self's score and level only ever go up here. They are updated even when the SDK is not
	/// initialised and nothing is posted.
	/// </summary>
	public void PostScore(int score, int level) {
		AddToLog ("PostScore() called, level = " + level + ", score = " + score);

		if (score > Self.Score)
			Self.Score = score;
		if (level > Self.Level)
			Self.Level = level;

		// Only post if FB SDK is initialised
		if (FB.IsInitialized)
		{
			// For example, level 3 and score 1000 encode to (3 << 25) + 1000 = 100664296.
			uint encodedScore = EncodeFBScore(Self.Level, Self.Score);
			AddToLog ("Posting FB score as " + encodedScore + "...");

			Dictionary<string,string> postData = new Dictionary<string, string>() {
				{ "score", encodedScore.ToString() },
			};

			FB.API("/me/scores", Facebook.HttpMethod.POST, OnPostScoreComplete, postData);
		}	
	}
	
	/// <summary>
	/// Posts a raw 0, which decodes as level 0 and score 0. Self is left unchanged.
	/// </summary>
	public void ResetScore() {
		// Only post if FB SDK is initialised
		if (FB.IsInitialized)
		{
			Dictionary<string,string> postData = new Dictionary<string, string>() { 
				{ "score", "0" },
			};
			
			FB.API("/me/scores", Facebook.HttpMethod.POST, OnPostScoreComplete, postData);
		}
	}
	
	void OnPostScoreComplete(FBResult result)
	{
		if (result.Error != null)
		{
			AddToLog("Failed to post score: " + result.Error);
		}
		else
		{
			AddToLog("Post score complete, result text = '" + result.Text + "'");
		}
	}
	
	//
	// FRIEND - PICTURE
	//

	void GotPictureCallback(FacebookUserData friend, Texture tex)
	{
		friend.Picture  = tex;
		if(GotPictureEvent != null)
		{
			AddToLog("Facebook calling GotPictureEvent for '" + friend.DisplayName + "'");
			GotPictureEvent(friend, tex);
		}
	}

	private static void DecodeFBScore(int fbScore, out int level, out int score) {
		
		// fbScore and the unsigned mask are combined as 64-bit values, so a negative fbScore from
		// level 64 or more still yields a level from 0 to 127.
		level = (int)((fbScore & 0xFE000000) >> 25);
		score = fbScore & 0x01FFFFFF;
	}
	
	private static UInt32 EncodeFBScore(int level, int score) {

		// Ensure level is 7 bits and score is below 25 bits
		return (UInt32)( ((level & 0x7F) << 25) + Math.Min((UInt32)score, 0x01FFFFFF) );
	}
	
	//
	// FRIENDS - SCORE
	//
	void GetFriendsDataComplete(FBResult result)
	{
		// Cleared first, so the next GetFacebookData can request friends again even after an
		// error.
		m_busyGettingFriends = false;
		if(result.Error != null)
		{
			AddToLog("GetFriendsDataError: " + result.Error);
			return;
		}
		else
		{
			Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;			
			// Expects the JSON root to be an object with a "data" list. Any other shape makes
			// these casts throw.
			List<object> friendsList = (List<object>) dictionary["data"];

			m_facebookFriends = new List<FacebookUserData>(friendsList.Count);
			foreach (object obj in friendsList)
			{
				var entry = (Dictionary<string, object>) obj;
				var friend = new FacebookUserData();
				friend.FBID = (string)entry["id"];
				friend.DisplayName = (string)entry["name"];
				
				// A friend who never posted a score keeps the default score and level of the new
				// record.
				if (entry.ContainsKey("score"))
				{
					int encodedScore = ParseScore(entry["score"]);
					int level; int score;
					DecodeFBScore(encodedScore, out level, out score);
					friend.Level = level;
					friend.Score = score;
					AddToLog ("Facebook friend '" + friend.DisplayName + "': score " + friend.Score + ", highest level " + friend.Level);

				}
				else
				{
					// No score: log the fields we got
					string fields = "Score not found! Fields: ";
					foreach (string key in entry.Keys)
					{
						fields += "'" + key + "'/'" + entry[key].ToString() + ",  ";
					}
					AddToLog (fields);
				}
				
				string pictureURL = FacebookUtil.GetPictureURL(friend.FBID, 64, 64);
				// friend is declared inside the loop, so each picture callback updates its own
				// record. Pictures arrive after this method has returned.
				LoadPictureAPI( pictureURL, delegate (Texture tex) { GotPictureCallback(friend, tex); } );
				
				m_facebookFriends.Add(friend);
			}
		}		

		// Add yourself for simplicity in the leaderboard / rankings
		AddToLog ("Adding own score to friends list, score " + Self.Score + ", highest level " + Self.Level);
		// Self is added only on the success path, because the error branch returns before reaching
		// here.
		m_facebookFriends.Add(Self);

		// Sort our list of friends based on score	
		m_facebookFriends.Sort((a, b) => b.Score.CompareTo(a.Score));

		if (GotFriendsEvent != null)
		{
			AddToLog("Facebook calling GotFriendsEvent");
			GotFriendsEvent();
		}
	}

	/// <summary>
	/// Returns 0 when no score has been posted yet, and 1, 2, 4 or 5 when the response shape does
	/// not match; callers decode those as real scores. A missing key or a wrong type throws rather
	/// than reaching those checks.
	/// </summary>
	public int ParseScore (object root)
	{
		AddToLog ("ParseScore() called, root = "+root.ToString()+"...");
		var dict = (Dictionary<string, object>)root;
		if (dict == null)
		{
			AddToLog("Error parsing score: dict == null");
			return 1;
		}
		var data = (List<object>)dict["data"];
		if (data == null)
		{
			AddToLog("Error parsing score: data == null");
			return 2;
		}
		if (data.Count == 0)
		{
			AddToLog("Error parsing score: data.Count == 0");
			return 0;
		}
		// Only the first score entry in the response is used.
		var entry = (Dictionary<string, object>)data[0];
		if (entry == null)
		{
			AddToLog("Error parsing score: entry == null");
			return 4;
		}

		var score = entry["score"];
		if (score == null)
		{
			AddToLog("Error parsing score: score == null");
			return 5;
		}
		else
		{
			// The cast runs in an unchecked context and keeps the bit pattern, so DecodeFBScore
			// still recovers the level. For example, level 64 with score 0 parses as 2147483648
			// and becomes -2147483648.
			AddToLog("...ParseScore() successful! entry = "+entry.ToString()+", score = "+score);
			// The level sits in the top bits, so from level 64 up the score is above Int32.MaxValue.
			return (int)UInt32.Parse(score.ToString());
		}
	}

	// Fetch another player's picture
	public void FetchPicture(FacebookUserData friend, LoadPictureCallback func)
	{
		string pictureURL = FacebookUtil.GetPictureURL(friend.FBID, 64, 64);
		LoadPictureAPI(pictureURL, func);
	}

	/// <summary>
	/// Saves 0 as the invite status on error and 1 otherwise. The invite analytics event is sent in
	/// both cases.
	/// </summary>
	public static void FBInteractionResult(FBResult result)
	{
		// store the result:
		if (result.Error != null)
		{
			SaveGame.SetLastInviteStatus(0);
		}
		else
		{
			SaveGame.SetLastInviteStatus(1);
		}
		VelteNor.Analytics.Events.FriendInviteEvent ev = new FriendInviteEvent();
		ev.Send();

		if (result.Error != null)
		{
			Debug.LogWarning("Failed to post to feed: " + result.Error);
		}
		else
		{
			Debug.Log("PostFeedResult: " + result.Text);
		}
	}
}
