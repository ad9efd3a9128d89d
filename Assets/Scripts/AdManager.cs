/*
 * Controls banner and interstitial ads and caps how many are shown, and it persists across scene
 * loads. Start keeps the component in a static field and subscribes to the ad SDK's load events.
 * It also restores the viewed-ad count and the last view time from PlayerPrefs. Load should run
 * after mServerTime is set. Every show passes through CanShowAd, and when limiting is on, each
 * shown ad adds one to the persisted count.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {
	public static int BANNER_LOADING = 1;
	public static int BANNER_MENU = 0;

	MoPubAndroidManager mMoPubAndroidManager;

	public bool mUseBannersAds;
	public bool mUseInterstitial;
	public bool mUseLimitedAds;
	public bool mFullVersion;
	public bool mBannerLoaded;
	public bool mPreloadInterstitial;
	public bool mOnlyMenuInterstitial;
	public bool mBannerIsShowing;
	public bool mInterstitialLoaded;
	public string mBannerID;
	public string mInterstitialID;
	public int mLimitedAdsAmount;
	public int mCurrentViewedAds = 0;
	public int mLimitedAdsTime;
	public int mLastViewedTime = 0;
	public int mServerTime;

	public static AdManager adManager;

	public void Start(){
		DontDestroyOnLoad(gameObject);
		adManager = this;
		
		MoPubAndroidManager.onInterstitialLoadedEvent += InterstitialLoaded;
		MoPubAndroidManager.onAdLoadedEvent += SetBannerLoaded;

		mCurrentViewedAds = PlayerPrefs.GetInt ("currentViewedAds");
		mLastViewedTime = PlayerPrefs.GetInt ("lastViewedTime");
	}
	
	public void Load(){
		// A new limit window starts once mLimitedAdsTime has elapsed. For example, with last 1000,
		// server 4600 and limit 3600, the difference is 3600, so the count resets to 0 and the
		// last time becomes 4600.
		if(mUseLimitedAds && (mServerTime - mLastViewedTime) >= mLimitedAdsTime){
			mLastViewedTime = mServerTime;
			PlayerPrefs.SetInt ("lastViewedTime", mLastViewedTime);
			SetCurrentViewedAds(0);
		}
		
		if(!mUseLimitedAds || (mUseLimitedAds && mLimitedAdsTime > 0)){
			if(mUseBannersAds){
				// The value "test" passes an empty ID to the SDK, and an empty mBannerID creates
				// no banner.
				if(mBannerID == "test"){
					MoPubAndroid.createBanner(string.Empty, MoPubAdPlacement.BottomCenter);
				}else if(mBannerID != string.Empty){
					MoPubAndroid.createBanner(mBannerID, MoPubAdPlacement.BottomCenter);
				}
			}	
		}

		if(mPreloadInterstitial){
			RequestInterstitial(true);
		}
	}
	
	public bool CanShowAd(){
		bool state = true;
		if(mFullVersion){
			state = false;
		}
		// With an amount of 3 and a count of 3, no ad can be shown until Load resets the window.
		if(mUseLimitedAds && mCurrentViewedAds >= mLimitedAdsAmount){
			state = false;
		}
		return state;
	}
	
	public bool CanShowBanner(){
		// A banner also needs the SDK's load event to have set mBannerLoaded.
		return (mUseBannersAds && CanShowAd() && mBannerLoaded && mBannerID != string.Empty);
	}
	
	public bool CanShowInterstial(){
		return (CanShowAd() && mUseInterstitial && mInterstitialID != string.Empty);
	}

	public void InterstitialLoaded(){
		mInterstitialLoaded = true;
	}
	
	public void ShowBanner(){
		if(CanShowBanner()){
			// Passing false to hideBanner reveals the banner.
			MoPubAndroid.hideBanner(false);
			SetCurrentViewedAds(mCurrentViewedAds+1);
			mBannerIsShowing = true;
		}
	}
	
	public void HideBanner(){
		if(mBannerLoaded){
			MoPubAndroid.hideBanner(true);
		}
		mBannerIsShowing = false;
	}
	
	public void RequestInterstitial(bool preload){
		Debug.Log ("Show interstitial: "+preload);
		// A preload request goes through only when preloading is enabled. A direct request shows
		// an interstitial that is already loaded, while a preload request leaves it waiting.
		if(!preload || preload && mPreloadInterstitial){
			if(CanShowInterstial()){
				if(!mInterstitialLoaded){
					if(mInterstitialID == "test"){
						MoPubAndroid.requestInterstitalAd(string.Empty);
					}else if(mInterstitialID != string.Empty){
						MoPubAndroid.requestInterstitalAd(mInterstitialID);
					}	
				}else if(!preload){
					ShowInterstitial();
				}
			}	
		}
	}

	public void SetBannerLoaded(){
		// A banner that arrives before ShowBanner has run is hidden until ShowBanner reveals it.
		if(!mBannerIsShowing){
			MoPubAndroid.hideBanner(true);
		}
		mBannerLoaded = true;
	}
	
	public void SetInterstitialLoaded(){
		mInterstitialLoaded = true;
		if(!mPreloadInterstitial){
			// Without preloading, the ad shows as soon as it loads, unless menu-only mode is on
			// and no object named "MenuHandeler" exists.
			if(!mOnlyMenuInterstitial || (mOnlyMenuInterstitial && GameObject.Find("MenuHandeler") != null)){
				ShowInterstitial();
			}
		}
	}
	
	void ShowInterstitial(){
		// Clearing the flag makes the next request fetch a fresh ad, and with preloading on, that
		// fetch starts here.
		mInterstitialLoaded = false;
		MoPubAndroid.showInterstitalAd();
		SetCurrentViewedAds(mCurrentViewedAds+1);
		if(mPreloadInterstitial){
			RequestInterstitial(true);
		}
	}

	void SetCurrentViewedAds(int n){
		// When limiting is off, the count stays at the value read in Start and nothing is saved.
		if(mUseLimitedAds){
			mCurrentViewedAds = n;
			PlayerPrefs.SetInt ("currentViewedAds", mCurrentViewedAds);
		}
	}
}
