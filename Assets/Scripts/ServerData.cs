using UnityEngine;

// Gets the game server's time once started, hands it to the AdManager and has it load its ads.
public class ServerData : MonoBehaviour {

	void Start() {
		DontDestroyOnLoad(gameObject);
		AdManager adManager = (AdManager) GameObject.Find("AdManager").GetComponent(typeof(AdManager));
		adManager.mServerTime = GameServer.GetTime();
		adManager.Load();
	}
}
