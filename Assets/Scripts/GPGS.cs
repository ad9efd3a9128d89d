/*
 * Reports achievements and leaderboard scores to Google Play Games by readable name and handles
 * sign-in. Awake loads a name-to-ID map from a Resources XML text asset. The static methods then
 * forward to the MyGameServices component on the same object. A name is looked up in the map only
 * while the user is signed in, and unknown names are ignored. MyGameServices activates the
 * platform on each sign-in attempt and needs the map to hold "leaderboard_easy".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using System.IO;
using System.Xml;

public class GPGS : MonoBehaviour {
	/// <summary>
	/// Maps the XML name attributes to the platform IDs.
	/// </summary>
	public static Dictionary<string,string> mData;

	private static MyGameServices mgs;
	static Action<bool> fr;
	static Action<bool> fs;

	void Awake () {
		DontDestroyOnLoad(gameObject);
		// Login, Logout and the Show methods use this reference without a null check, so this
		// Awake must run before they are called.
		mgs = GetComponent<MyGameServices>();

		// IF THIS LINE CRASHES, CREATE AN EMPTY TEXT FILE CALLED "gpgsdata.xml" IN YOUR ASSETS/RESOURCES/ FOLDER
		mData = new Dictionary<string, string>();
		LoadXML();
	}
	
	public static void Login(){
		mgs.authenticate();
	}

	public static void Logout(){
		mgs.signOut();
	}
	
	public static bool IsLoggedIn(){
		if(mgs != null){
			return mgs.authenticated;
		}
		return false;
	}
	
	public static void ShowAchievements(){
		mgs.onShowAchievments();
	}
	public static void ShowLeaderboards(){
		mgs.onShowLeaderboards();
	}
	
	public static void LoadXML(){
		TextAsset textAsset = (TextAsset)Resources.Load ("gpgsdata", typeof(TextAsset) );
		TextReader textReader = new StringReader(textAsset.text);
		
		XmlReader reader = XmlReader.Create (textReader);
		
		mData.Clear ();
		// Each element with a name attribute adds its text content under that name. A duplicate
		// name makes Add throw, and Clear above lets a reload replace the earlier entries.
		while(reader.Read()){
			if(reader.GetAttribute("name") != null){
				mData.Add (reader.GetAttribute ("name"), reader.ReadString ());
			}
		}
	}

	public static void AddAchievement(string achievementName){
		string code;
		// When the user is signed out or the name is missing, nothing is reported or logged.
		if(IsLoggedIn() && mData.TryGetValue (achievementName, out code)){
			// A progress value of 100 fully unlocks the achievement, and the callback ignores the
			// result.
			GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(code, 100.0f, (bool success) => {
				return;
			});
			
			Statistics.LogEvent("Achievement earned: "+achievementName+"("+code+")");
		}
		
		return;
	}
	
	public static void AddLeaderboardScore(string leaderboardName, long score){
		string code;
		if(IsLoggedIn() && mData.TryGetValue (leaderboardName, out code)){
			GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(score,
				code, 
				(bool success) => {
				return;
			});
		}
		
		return;
	}
}

public class MyGameServices : MonoBehaviour {
	public static MyGameServices instance;
	public bool autoAuthenticate;
	
	bool authenticating = false;
	
	[Serializable]
	public class ServicesButtons {
		public UnityEngine.UI.Button controller;
		public UnityEngine.UI.Button achievments;
		public UnityEngine.UI.Button leaderboards;
	}

	void Awake () {
		instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// Start runs after the Awake calls, so GPGS.mData is already loaded when authenticate
		// looks up the default leaderboard.
		if(autoAuthenticate){
			authenticate();
		}
	}
	
	public bool authenticated {
		get {     
			return Social.Active.localUser.authenticated;
		}       
	}
	  
	public void authenticate() {
		
		if(authenticated) {
			return;
		}

		// The flag blocks a second sign-in while one is still in flight, and the callback clears
		// it whether sign-in succeeds or fails.
		if (authenticated || authenticating)
		{
			return;
		}      

		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;

		// Select the Google Play Games platform as our social platform implementation
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new 
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
				.Build ();      
		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		// After activation, the indexer below throws if mData lacks "leaderboard_easy".
		GooglePlayGames.PlayGamesPlatform.Activate();
		
		
		(Social.Active as GooglePlayGames.PlayGamesPlatform).SetDefaultLeaderboardForUI(GPGS.mData["leaderboard_easy"]);
		
		authenticating = true;
		Social.localUser.Authenticate((bool success) => {
			authenticating = false;
			if (success) {
				// authentication successful
			} else {
				// authentication failed
				Debug.LogWarning("Failed to sign in with Google Play Games.");
			}
		});
	}
	
	public void signOut() {
		// Before any authenticate the platform is not active, and nobody is signed in.
		(Social.Active as GooglePlayGames.PlayGamesPlatform)?.SignOut();
	}
	
	public void onAuthenticate() {
		authenticate();
	}
	
	public void onSignOut() {
		signOut();
	}
	
	public void onShowAchievments(){
		GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	
	public void onShowLeaderboards(){
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
}
