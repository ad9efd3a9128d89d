using UnityEngine;
using System;

[System.Serializable]
public class MenuHandeler : MonoBehaviour {
	
	// States:
	private int NONE = -1;
	/// <summary>
	/// Difficulty values double as array indices: the saved-data first dimension,
	/// getTotalTime/getLife arguments, and the position in the mode name array in updateMainMenu,
	/// so EASY, MEDIUM and HARD must stay 0, 1 and 2.
	/// </summary>
	private int EASY = 0; // Must be 0 for the following methods to work
	private int MEDIUM = 1;
	private int HARD = 2;
	/// <summary>
	/// Menu states share one int field with the popup states, so every state value must stay
	/// distinct.
	/// </summary>
	private int MAIN_MENU = 0;
	private int LEVEL_MENU = 1;
	private int OPTIONS_MENU = 2;
	private int PURCHASE_POPUP = 3;
	private int RATE_POPUP = 4;
	private int LOGIN_POPUP = 5;
	
	// Game objects:
	private Preferences mPreferences;
	public Preferences mPreferencesPrefab;
	public LevelObject mLevelPrefab; 
	
	// Variables:
	private int mState;
	/// <summary>
	/// Only one previous state is kept, so opening a second overlay on top of another overwrites
	/// the state to return to.
	/// </summary>
	private int mPrevState;
	private int mDifficulty;
	private GameObject mMainMenu;
	private GameObject mLevelMenu;
	private Transform mLevelHolder;
	private OptionsMenu mOptionsMenu;
	private Transform mMusicObject;
	private Transform mSFXObject;
	private Transform mPurchasePopup;
	private Transform mRatePopup;
	private Transform mLoginPopup;
	private Transform mLoadingPopup;
	private Transform mInternetPopup;
	private bool mTouching;
	private bool mBackButtonPressed;
	private float mScrollLevelMenuOffset;
	private float mScrollLevelMinPosZ;
	private float mScrollLevelMaxPosZ;
	private float mScrollStartDistance;
	private float mScrollDistance;

	
	/// <summary>
	/// The objects are looked up with GameObject.Find, which only finds active objects, so each one
	/// is fetched before it is deactivated.
	/// </summary>
	public virtual void Start()
	{
		// Destroy old preferences object if it exsisted:
		GameObject prefObj = GameObject.Find("Preferences");
		
		// Any Preferences object left from an earlier load of this scene is removed so the name
		// "Preferences" refers to the one created here.
		if (prefObj != null) {
			Destroy(prefObj);	
		}
		
		// Creates new preferences object:
		mPreferences = Instantiate(mPreferencesPrefab, Vector3.zero, Quaternion.identity);
		mPreferences.name = "Preferences";
		
		// Initialize game objects:
		mState = MAIN_MENU;
		mDifficulty = NONE;
		mMainMenu  = GameObject.Find ("MainMenu");
		mLevelMenu = GameObject.Find ("LevelMenu");
		mLevelHolder = mLevelMenu.transform.Find ("holder"); 
		mOptionsMenu  = (OptionsMenu) GameObject.Find ("OptionsMenu").GetComponent(typeof(OptionsMenu));
		
		// Sound
		Transform soundObject = GameObject.Find("Sound").transform;
		mMusicObject = soundObject.Find("Music");
		mSFXObject 	 = soundObject.Find("SFX");
		// This runs while the options menu is still active, because
		// OptionsMenu.toggleSFX/toggleMusic locate their checkboxes with GameObject.Find.
		toggleSFX(mPreferences.isSFXActivated());
		toggleMusic(mPreferences.isMusicActivated());
		
		// Sets initial state: 
		mOptionsMenu.gameObject.SetActive(false);
		
		// Popups
		mPurchasePopup = GameObject.Find ("PurchasePopup").transform;
		mPurchasePopup.gameObject.SetActive(false);
		
		mRatePopup = GameObject.Find ("RatePopup").transform;
		mRatePopup.gameObject.SetActive(false);
		
		mLoginPopup = GameObject.Find ("LoginPopup").transform;
		mLoginPopup.gameObject.SetActive(false);
		
		mLoadingPopup = GameObject.Find ("loadingScreen").transform;
		mLoadingPopup.gameObject.SetActive(false);
		
		mInternetPopup = GameObject.Find("InternetPopup").transform;
		mInternetPopup.gameObject.SetActive(false);
		
		// Initia scroll level variables:
		mScrollLevelMinPosZ = mLevelHolder.transform.position.z;
		
		// Sets MAIN_MENU explicitly so the main menu panels and their texts are refreshed before
		// any popup changes the state.
		changeMenu (MAIN_MENU, NONE); // Sets initial menu.
		logoutLogin();
		

		// Sets if popup should be showed:
		int delay = mPreferences.getMenuTimesShowed();
		
		// The counter cycles the startup popups. On the first launch (0) the login popup may open
		// and the counter becomes 1; after that it runs 1, 2, 3 (rate popup), 4, 5 (purchase
		// popup), then back to 1. A full version goes from 3 straight back to 1, so it never
		// reaches 5.
		if (delay == 0) 
		{
			if (!GPGS.IsLoggedIn()) openLoginPopup(true);
			mPreferences.setMenuTimesShowed(delay + 1);
		}
		else if (delay == 3)
		{
			if (!mPreferences.getHasRated()) openRatePopup(true);
			// If full version, reset delay. Else add 1:
			if (!mPreferences.isFullVersion()) mPreferences.setMenuTimesShowed(delay + 1); 
			else mPreferences.setMenuTimesShowed(1);
		}
		// Show purchase popup:
		else if (delay == 5) 
		{
			if (!mPreferences.isFullVersion()) openPurchasePopup(true);
			mPreferences.setMenuTimesShowed(1);
		}
		// Else add 1..
		else mPreferences.setMenuTimesShowed(delay + 1); 
		
		// Hide banner and cache interstitial
		AdManager adManager = (AdManager) GameObject.Find("AdManager").GetComponent(typeof(AdManager));
		adManager.HideBanner();
		adManager.RequestInterstitial(false);
		
		// Polls the sign-in state once per second to keep the options login text current, since
		// sign-in completes outside this script.
		InvokeRepeating("updateLoginOption", 0f, 1f);
	}
	
	// Once per frame
	public virtual void Update()
	{
		// Handels current scroll
		scrollLevelMenu();
		
		// Decide wether if back is pressed or not:
		if (Input.GetKeyDown(KeyCode.Escape)) mBackButtonPressed = true;
		
		// Acts only on a release that follows a press seen here, so a release carried over from
		// the previous scene is ignored.
		if (Input.GetKeyUp(KeyCode.Escape) && mBackButtonPressed)
		{
			backButtonPressed();
			mBackButtonPressed = false;
		}
		
		// Decide wether or not we are touching the screen or not:
		if (Input.touchCount > 0 || (Input.GetMouseButton(0) && Application.platform == RuntimePlatform.WindowsEditor)) mTouching = true;

		// Decide what type of touch:
		if (mTouching) {
			// A tap counts as a click on release: when the last finger lifts on device, or when
			// the left button comes up in the Windows editor.
			if ((Input.touchCount == 0 && Application.platform != RuntimePlatform.WindowsEditor) ||
				(Input.GetMouseButtonUp (0) && Application.platform == RuntimePlatform.WindowsEditor))
			{
				touchClick();
				
				// Touch done..
				mTouching = false;
			}
		}

	}
	
	public virtual void touchClick()
	{
		// Get which object was clicked	
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
		{
			// Prevent touch if the internetPopup is showing:
			if (!mInternetPopup.gameObject.activeSelf) {
			
				// Main menu:
				if (mState == MAIN_MENU) 
				{
					// Go to level menu:
					if (hit.transform.name == "easyMode")   changeMenu(LEVEL_MENU, EASY);
					if (hit.transform.name == "normalMode") changeMenu(LEVEL_MENU, MEDIUM);
					if (hit.transform.name == "hardMode")   changeMenu(LEVEL_MENU, HARD);
				}
				
				// Level menu:
				if (mState == LEVEL_MENU) 
				{
					for (int i = 1; i <= mPreferences.getLevelAmount(); i++) 
					{
						// Mathf.Sqrt(Mathf.Pow(d,2)) is |d|. A level opens only if the last drag
						// moved the holder less than 15 units, so a scroll that ends on a level
						// does not start it.
						if (hit.transform.name == "level_" + i && Mathf.Sqrt(Mathf.Pow(mScrollDistance,2)) < 15)
						{
							LevelObject script = (LevelObject) hit.transform.gameObject.GetComponent("LevelObject");
							if (script.isUnlocked())
							{
								mPreferences.setCurrentLevel(i);
								mPreferences.setCurrentDifficulty(mDifficulty);
								mLoadingPopup.gameObject.SetActive(true);
								// The loading screen is shown first so it stays visible while the
								// scene loads asynchronously.
								Application.LoadLevelAsync("Game");
							}
						}
					}
				}
				
				// Navbar
				if (mState == MAIN_MENU || mState == LEVEL_MENU)
				{
					if (hit.transform.name == "navbarOptions") optionsButtonPressed();
					if (hit.transform.name == "navbarBack") backButtonPressed();
					if (hit.transform.name == "navbarLeaderboards") leaderboardsButtonPressed();
					if (hit.transform.name == "navbarAchievements") achievementsButtonPressed();
				}
				
				// Options:
				else if (mState == OPTIONS_MENU) 
				{
					if (hit.transform.name == "optionsSFX") toggleSFX(!mPreferences.isSFXActivated());
					else if (hit.transform.name == "optionsMusic") toggleMusic(!mPreferences.isMusicActivated());
					else if (hit.transform.name == "optionsRateGame") { closeOptions(); rateGame(); }
					else if (hit.transform.name == "optionsGetFull") { closeOptions(); openStore(); }
					else if (hit.transform.name == "optionsLogout") { closeOptions(); logout(); }
					else if (hit.transform.name == "optionsSubmitHS") { closeOptions(); submitHS(); }
					else optionsButtonPressed();
				}
				// Popups:
				else if (mState == PURCHASE_POPUP) 
				{
					if (hit.transform.name == "purchasePopupClose") openPurchasePopup(false);
					if (hit.transform.name == "purchasePopupOpen") { openStore(); openPurchasePopup(false); }
				}
				
				else if (mState == RATE_POPUP) 
				{
					if (hit.transform.name == "ratePopupClose") openRatePopup(false);
					if (hit.transform.name == "ratePopupOpen") { rateGame(); openRatePopup(false); }
				}
				else if (mState == LOGIN_POPUP) 
				{
					if (hit.transform.name == "loginPopupClose") openLoginPopup(false);
					if (hit.transform.name == "loginPopupOpen") { loginFromPopup(); openLoginPopup(false); }
				}
			}
			else {
				
				// Handle internet popup input if it is active
				if (hit.transform.name == "internetPopupClose") mInternetPopup.gameObject.SetActive(false);
				if (hit.transform.name == "internetPopupOpen") 
				{	 
					mInternetPopup.gameObject.SetActive(false);
					loginFromPopup();
				}
				
			}
		}
	}
	
	// Logs user in or out //
	//======================
	public virtual void logoutLogin()
	{	
		if (!GPGS.IsLoggedIn()) 
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
				GPGS.Login ();
			else mInternetPopup.gameObject.SetActive(true);
		}
	}
	
	public virtual void logout() 						{ GPGS.Logout(); }
	
	// Leaderboards and achievements //
	//========================================
	public virtual void leaderboardsButtonPressed()
	{
		if (!GPGS.IsLoggedIn()) openLoginPopup(true);
		else GPGS.ShowLeaderboards();
	}
	
	public virtual void achievementsButtonPressed() 
	{
		if (!GPGS.IsLoggedIn()) openLoginPopup(true);
		else GPGS.ShowAchievements();
	}
	
	// Back button //
	//===============
 	public virtual void backButtonPressed()
	{
		// Android back button do the same as the navbarBack while same page is shown
		if (mState == OPTIONS_MENU) optionsButtonPressed();
		else if (mState == LEVEL_MENU) changeMenu(MAIN_MENU, NONE);
		else if (mState == MAIN_MENU) Application.Quit();
	}
	
	// Callled when we want to change menu //
	//======================================
	public virtual void changeMenu(int state, int difficulty) 
	{
		// Difficulty is stored before the level grid is built, because createLevelMenu and
		// updateBottomBar index by mDifficulty.
		mDifficulty = difficulty;
		mState      = state;
		
		if (state == LEVEL_MENU) 
		{
			createLevelMenu ();
			mMainMenu.SetActive(false);
			mLevelMenu.SetActive(true);
			
			updateBottomBar(); // Updated only level specific data
		}
		// If main menu is showing in stead
		else if (state == MAIN_MENU) 
		{
			mMainMenu.SetActive(true);
			mLevelMenu.SetActive(false);
			
			updateMainMenu(); // Updates only main menu specific data
		}
	}
	
	// Creates level menu //
	//=====================
	public virtual void createLevelMenu()
	{
		// Gathers saved data from prefs:
		int[,,] savedData = mPreferences.getSavedData();

		// Temperary object for later reference:
		LevelObject level = null;
		
		// Temperary vector3s for later reference
		Vector3 bounds = new Vector3 ();
		
		// Sets position for level 1:
		float x = mLevelPrefab.transform.position.x;
		float xTemp = x;
		float y = mLevelPrefab.transform.position.y;
		float z = mLevelPrefab.transform.position.z;
		
		// Destroy if there are any old levels:
		foreach (Transform t in mLevelHolder) { Destroy(t.gameObject); }
		
		// Places levels:
		for (int i = 1; i <= mPreferences.getLevelAmount(); i++)
		{
			level = GameObject.Instantiate(mLevelPrefab, new Vector3(x, y, z), mLevelPrefab.transform.rotation);
			bounds = level.GetComponent<Collider>().bounds.size;
			level.transform.parent = mLevelHolder;
			
			// Intialize level based om id and saved data:
			bool locked = (i == 1) ? true : savedData[mDifficulty, i - 2, 0] == 1;
			level.initialize(i, locked , savedData[mDifficulty, i - 1, 1]);
			
			// Levels are laid out four per row, with a 5% gap. With bounds.x = 2, the columns sit
			// at x, x+2.1, x+4.2 and x+6.3, and then x resets and z drops by 1.05 × bounds.z.
			x += bounds.x * 1.05f;
			// Overwritten every iteration, so it ends up based on the last row's z. This is the
			// upper clamp for the holder's z when a scroll is released.
			mScrollLevelMaxPosZ = -z + bounds.z * 0.6f;
			
			if (i % 4 == 0) {
				x = xTemp;
				z -= bounds.z * 1.05f;
			}
		}
	}
	
	// Handels scroll and bounderies for level menu //
	//===============================================
	public virtual void scrollLevelMenu()
	{
		if (mState == LEVEL_MENU) 
		{
		
			// Handle scroll input:
			if (mTouching || (Input.GetMouseButton(0) && Application.platform == RuntimePlatform.WindowsEditor)) 
			{
			    // Projects the pointer onto the depth plane of this object so a screen drag
			    // converts into a world z movement.
			    Vector3 planeUpdated = Camera.main.WorldToScreenPoint(transform.position);
				Vector3 mouse = Input.mousePosition;
			    Vector3 v = Camera.main.ScreenToWorldPoint(new Vector3(mouse.x, mouse.y, planeUpdated.z));
		
				// Only take snapshot if mScrollMenuOffset isnt set: 
				if (mScrollLevelMenuOffset == 0) 
				{
					mScrollLevelMenuOffset = mLevelHolder.position.z - v.z;
					mScrollStartDistance =  mLevelHolder.position.z;
				}
		
				// Retrieves updated z offset: 
				float z = v.z + mScrollLevelMenuOffset;
				Vector3 d =  mLevelHolder.transform.position;
				mLevelHolder.transform.position = new Vector3 (d.x, d.y, z);
			}
		
			// On touch up:
			if (mTouching) {
				if ((Input.touchCount == 0 && Application.platform != RuntimePlatform.WindowsEditor) ||
					(Input.GetMouseButtonUp (0) && Application.platform == RuntimePlatform.WindowsEditor))
				{
					// Calculate and store scroll distance:
					if (mScrollDistance != (mScrollStartDistance - mLevelHolder.transform.position.z))
						mScrollDistance = mScrollStartDistance - mLevelHolder.transform.position.z;
					
					// Reset so the next drag takes a new snapshot.
					mScrollLevelMenuOffset = 0;
				
					// Check boundaries:
					if (mLevelHolder.transform.position.z < mScrollLevelMinPosZ)
					{
						float z = mScrollLevelMinPosZ;
						Vector3 d =  mLevelHolder.transform.position;
						mLevelHolder.transform.position = new Vector3 (d.x, d.y, z);
					}
					if (mLevelHolder.transform.position.z > mScrollLevelMaxPosZ)
					{
						float z = mScrollLevelMaxPosZ;
						Vector3 d =  mLevelHolder.transform.position;
						mLevelHolder.transform.position = new Vector3 (d.x, d.y, z);
					}
				}
			}
		}
	}
	
	// Updates main menu //
	//====================
	public virtual void updateMainMenu()
	{
		string[] modeStr = new string[] {"easyMode", "normalMode", "hardMode"};
		
		for (int i = 0; i < modeStr.Length; i++) 
		{
			// Variables:
			Transform mode = mMainMenu.transform.Find(modeStr[i]);
			Transform currentGame = mode.transform.Find("currentgame");
			Transform highscore = mode.transform.Find("highscore");
			
			TextMesh curGameLevel = (TextMesh) currentGame.Find("level").gameObject.GetComponent(typeof(TextMesh));
			TextMesh curGameTime  = (TextMesh) currentGame.Find("time").gameObject.GetComponent(typeof(TextMesh));
			
			TextMesh highscoreLevel = (TextMesh) highscore.Find("level").gameObject.GetComponent(typeof(TextMesh));
			TextMesh highscoreTime  = (TextMesh) highscore.Find("time").gameObject.GetComponent(typeof(TextMesh));
		
			// Sets properties:
			curGameLevel.text = "Level: " + mPreferences.getLastLevel(i);
			curGameTime.text = "Time: "  + mPreferences.getFormatedTime(mPreferences.getTotalTime(i));
			int recLevel = mPreferences.getLevelRecord(i);
			// A record of 0 is shown as "-".
			highscoreLevel.text = "Level: " + ((recLevel == 0) ? "-" : ""+recLevel);
			highscoreTime.text  = "Time: "  + mPreferences.getFormatedTime(mPreferences.getTimeRecord(i));
		}
	}
	
	// Updates bottom bar //
	//=====================
	public virtual void updateBottomBar()
	{
		
		// Variables:
		Transform bottomBar  = mLevelMenu.transform.Find("bottombar");
		
		TextMesh timeData   = (TextMesh) bottomBar.Find("time").gameObject.GetComponent(typeof(TextMesh));
		TextMesh lifeData   = (TextMesh) bottomBar.Find("life").gameObject.GetComponent(typeof(TextMesh));
		TextMesh difficulty = (TextMesh) bottomBar.Find("difficulty").gameObject.GetComponent(typeof(TextMesh));
		
		// Sets properties:
		timeData.text = mPreferences.getFormatedTime(mPreferences.getTotalTime(mDifficulty));
		// Easy mode is topped up to at least 3 lives each time the level menu opens.
		if (mDifficulty == EASY && mPreferences.getLife(mDifficulty) < 3) mPreferences.setLife(EASY, 3); 
		lifeData.text = "" + mPreferences.getLife(mDifficulty);
		
		string diff=null;
		if (mDifficulty == EASY)    diff = "Easy";
		if (mDifficulty == MEDIUM)  diff = "Normal";
		if (mDifficulty == HARD)    diff = "Hard";
		difficulty.text = diff;
		
	}
	
	// Options menu: //
	//================
	public virtual void optionsButtonPressed()
	{
		// The options button toggles the menu. Closing restores whichever state was active when it
		// opened.
		if (mState == OPTIONS_MENU) closeOptions();
		else 
		{
			mOptionsMenu.gameObject.SetActive(true);
			// Swaps states
			mPrevState = mState;
			mState     = OPTIONS_MENU;
		}
	}
	
	public virtual void closeOptions()
	{
		mOptionsMenu.gameObject.SetActive(false);
		// Restores previous state
		mState = mPrevState;
	}
	
	// Handels SFX //
	//==============
	public virtual void toggleSFX(bool b)
	{
		mPreferences.setSFXActivated(b);	// Tells pref wether or not the sfx is to be turned on or off
		mOptionsMenu.toggleSFX(b);			// Tells options which texture to use
		mSFXObject.gameObject.SetActive(b);	// Toggels the game objects to be visible
	}
	
	// Handels music //
	//================
	public virtual void toggleMusic(bool b)
	{
		mPreferences.setMusicActivated(b);		// Tells pref wether or not the music is to be turned on or off
		mOptionsMenu.toggleMusic(b);			// Tells options which texture to use
		mMusicObject.gameObject.SetActive(b);	// Toggels the game objects to be visible
	}
	
	// Rates game for options menu: //
	//==============================
	public virtual void rateGame()
	{
		mPreferences.setHasRated(true);
		Application.OpenURL("market://details?id=com.brick_breaker.game");
		// Reloading runs Start again. Because hasRated has already been set, the rate popup will
		// not reopen.
		Application.LoadLevel("Menu"); // Reload scene, so rate popup wont show
	}
	
	// Open store: //
	//=================================
	public virtual void openStore() { if (!mPreferences.isFullVersion()) Store.OpenStore("fullgame"); }
	
	// Handels visibility of popups //
	//===============================
	public virtual void openPurchasePopup(bool b)
	{
		// Opening saves the current state and closing restores it, so an open and a close must
		// come in pairs.
		mPurchasePopup.gameObject.SetActive(b);
		if (b) 
		{
			mPrevState = mState;
			mState 	   = PURCHASE_POPUP; 
		}
		else mState = mPrevState;
	}
	
	public virtual void openRatePopup(bool b)
	{
		mRatePopup.gameObject.SetActive(b);
		if (b) 
		{
			mPrevState = mState;
			mState	   = RATE_POPUP;
		}
		else mState = mPrevState;
	}
	
	public virtual void openLoginPopup(bool b)
	{
		mLoginPopup.gameObject.SetActive(b);
		if (b) 
		{
			mPrevState = mState;
			mState	   = LOGIN_POPUP;
		}
		else mState = mPrevState;
	}
	
	// Login //
	//========
	public virtual void loginFromPopup() {
		// Without a network connection, the internet popup is shown instead of a login attempt.
		// While that popup is visible, touchClick handles only its buttons.
		if (!GPGS.IsLoggedIn()) 
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
				GPGS.Login ();
			else mInternetPopup.gameObject.SetActive(true);
		}
	}
	
	// Handel all login options //
	//===========================
	public virtual void updateLoginOption() {
		
		// Change value of mOptions depending of state
		mOptionsMenu.toggleLoginOption(GPGS.IsLoggedIn());
	}
	
	// Submit HS //
	//============
	public virtual void submitHS() {
		if (!GPGS.IsLoggedIn()) openLoginPopup(true);
		else
		{
			// Each difficulty's record level goes to that difficulty's leaderboard.
			string[] leaderboards = new string[] {"leaderboard_easy", "leaderboard_normal", "leaderboard_hard"};
			for (int i = 0; i < leaderboards.Length; i++) GPGS.AddLeaderboardScore(leaderboards[i], mPreferences.getLevelRecord(i));
		}
	}
}
