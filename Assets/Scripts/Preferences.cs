using UnityEngine;
using System.Collections;


// esta classe guarda informacoes sobre o estado do jogo e outras coisas como por exemplo tempos bonus
[System.Serializable] // to display it on editor inspector
public partial class Preferences : MonoBehaviour {

	private  int DEFAULT_LIFE = 3;
	public Transform mAdsPrefab;
	public Transform mServerDataPrefab;
	public Transform mAdmanagerPrefab;

	// assegura que o objecto nao vai ser destuido
	public virtual void Awake() {
		DontDestroyOnLoad(gameObject);
		
		if(GameObject.Find("MoPubAndroidManager") == null) {
			var lAds = Instantiate(mAdsPrefab);
			// Instantiate names the copy with a "(Clone)" suffix. Renaming it to the searched name
			// lets the Find above skip creating a second one when this Awake runs again.
			lAds.name = "MoPubAndroidManager";
		}

		if(GameObject.Find("AdManager") == null) {
			var lAdManager = Instantiate(mAdmanagerPrefab);
			lAdManager.name = "AdManager";
		}

		if(GameObject.Find("ServerData") == null) {
			var lServerData = Instantiate(mServerDataPrefab);
			lServerData.name = "ServerData";
		}

		// generate levels
		generateLevels();
		generateSavedData();

        // set if it is full version of the game or no
        StartCoroutine(loadIsFullVersion());

        // Only the per-session count is reset here; mMenuTimesShowed is left untouched.
        mMenuTimesShowedSession = 0;
	}

	// ask the store whether the full game was purchased
	public virtual System.Collections.IEnumerator loadIsFullVersion() {
        Store store = (Store) GameObject.Find("Store").GetComponent(typeof(Store));
        while(Store.initialized == false) yield return null;

        // Until the store reports initialized, this coroutine yields every frame, so mFullVersion
        // stays false meanwhile.
        mFullVersion = Store.HasPurchasedItem("fullgame");
        AdManager adManager = (AdManager) GameObject.Find("AdManager").GetComponent(typeof(AdManager));
        adManager.mFullVersion = mFullVersion;
    }

	private  UnityScript.Lang.Array mLevels = new UnityScript.Lang.Array();
	private  int[,,] mSavedData;
	private  int[,] mHighscores;
	private  int mCurrentLevel;
	private  int mCurrentDifficulty;
	private  int[] mLife;

	private  int mMenuTimesShowed;
	private  int mMenuTimesShowedSession;
	private  bool mFullVersion;
	private  bool mHasRated;
	private  bool mMusicActivated;
	private  bool mSFXActivated;
	private  bool mMasterSoundActivated;
}
