using UnityEngine;

public class Statistics : MonoBehaviour
{
	private static FlurryAgent mFlurryAgent;

	private string mApplicationID;
	private bool mIgnore;
	private bool mSessionPaused;

	/// <summary>
	/// Off Android every hook does nothing, since FlurryAgent needs the Java runtime.
	/// </summary>
	void Awake(){
		if(Application.platform != RuntimePlatform.Android) {
			mIgnore = true;
		}
	}

	// Use this for initialization
	void Start ()
	{
		if(!mIgnore){
			mApplicationID = "YOUR_FLURRY_API_KEY";
			mFlurryAgent = new FlurryAgent();

			mFlurryAgent.onStartSession(mApplicationID);
			mFlurryAgent.logEvent("Session start");
			mFlurryAgent.onPageView();
		}
	}

	/// <summary>
	/// A pause (true) ends the analytics session and the resume after it starts a new one. Each end
	/// is paired with a start; the resume sent at launch, with no pause before it, starts nothing.
	/// </summary>
	private void OnApplicationPause(bool state){
		if(!mIgnore){
			if(state){
				mFlurryAgent.logEvent("Session ended");
				mFlurryAgent.onEndSession();
				mSessionPaused = true;
			}else if(mSessionPaused){
				mSessionPaused = false;
				mFlurryAgent.onStartSession (mApplicationID);
				mFlurryAgent.logEvent("Session start");
			}
		}
	}
	
	private void OnApplicationQuit(){
		if(!mIgnore){
			mFlurryAgent.logEvent("Session ended");
			mFlurryAgent.onEndSession();
		}
	}
	/// <summary>
	/// Before Start runs, or off Android, mFlurryAgent is null and events are dropped.
	/// </summary>
	public static void LogEvent(string msg){
		if(mFlurryAgent != null){
			mFlurryAgent.logEvent(msg);
		}
	}
}
