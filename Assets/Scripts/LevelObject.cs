using UnityEngine;

// A level tile of the level menu, named "level_" + its number; its text shows the number, whether
// it is locked and the saved time when there is one.
[System.Serializable]
public class LevelObject : MonoBehaviour {

	private bool mUnlocked;

	public virtual void initialize(int id, bool unlocked, int time)
	{
		name = "level_" + id;
		mUnlocked = unlocked;
		Preferences preferences = (Preferences) GameObject.Find("Preferences").GetComponent(typeof(Preferences));
		TextMesh text = (TextMesh) GetComponent(typeof(TextMesh));
		text.text = id + (unlocked ? "" : " locked") + (time > 0 ? " " + preferences.getFormatedTime(time) : "");
	}

	public virtual bool isUnlocked() { return mUnlocked; }
}
