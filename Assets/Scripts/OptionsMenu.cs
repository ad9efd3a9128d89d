/*
 * Keeps the options panel in step with settings: it greys the get-full-version text once the game
 * is owned, swaps checkbox materials for music and SFX while remembering their state, and relabels
 * the login entry. Start looks up the Preferences object by name, so it must already exist.
 */
using UnityEngine;

[System.Serializable]
public class OptionsMenu : MonoBehaviour {
	
	// Materials:
	public Material mCheckedMaterial;
	public Material mUncheckedMaterial;
	
	// Toggles:
	private bool mMusicChecked;
	private bool mSFXChecked;
	
	// Initalizes most used variables
	public virtual void Start()
	{
		// Full version color:
		Transform navbar = transform.Find("optionsGetFull");
 		TextMesh getFull  = (TextMesh) navbar.GetComponent(typeof(TextMesh));

		// Check is game had been bought allready.. if so turn off "text".
		Preferences mPreferences = (Preferences) GameObject.Find("Preferences").GetComponent(typeof(Preferences));
		// 200/255 is about 0.78 per channel, a light grey.
		if (mPreferences.isFullVersion()) getFull.color = new Color(200/255.0f, 200/255.0f, 200/255.0f);
	}
	
	// Handels music and SFX //
	//========================
	public virtual void toggleMusic(bool b)
	{
		// GameObject.Find only sees active objects, so checkMusic must be active when this runs.
		Transform optionsMusic = GameObject.Find("checkMusic").transform;
		
		if (b) optionsMusic.GetComponent<Renderer>().material = mCheckedMaterial;
		else   optionsMusic.GetComponent<Renderer>().material = mUncheckedMaterial;
		// The getter reports this last passed value.
		mMusicChecked = b;
	}
	
	public virtual void toggleSFX(bool b)
	{
		Transform optionsSFX = GameObject.Find("checkSFX").transform;
		
		if (b) optionsSFX.GetComponent<Renderer>().material = mCheckedMaterial;
		else   optionsSFX.GetComponent<Renderer>().material = mUncheckedMaterial;
		mSFXChecked = b;
	}
	
	public virtual bool isToggledMusic()
	{
		return mMusicChecked;
	}
	
	public virtual bool isToggledSFX()
	{
		return mSFXChecked;
	}
	
	// Toggles logout text //
	//======================
	public virtual void toggleLoginOption(bool b) 
	{
		// Login/logout varibles:
		Transform login = transform.Find("optionsLogout");
 		TextMesh logout  = (TextMesh) login.GetComponent(typeof(TextMesh));
		
		// b is the current login state, so the label offers the opposite action.
		if (b) logout.text = "Logout from Google";
		else  logout.text = "Login to Google";
	}
}
