// Stand-in for the MoPub ad service: each call prints a line; a requested interstitial and a
// created banner load on the next frame and raise MoPubAndroidManager's loaded events.
using System;
using UnityEngine;

public enum MoPubAdPlacement { BottomCenter }

public static class MoPubAndroid
{
    public static void createBanner(string adUnitId, MoPubAdPlacement position)
    {
        Engine.Print("ads: banner created (" + adUnitId + ", " + position + ")");
        MoPubAndroidManager.loading += MoPubAndroidManager.BannerLoaded;
    }

    public static void hideBanner(bool shouldHide) { Engine.Print("ads: banner " + (shouldHide ? "hidden" : "shown")); }

    public static void requestInterstitalAd(string adUnitId)
    {
        Engine.Print("ads: interstitial requested (" + adUnitId + ")");
        MoPubAndroidManager.loading += MoPubAndroidManager.InterstitialLoaded;
    }

    public static void showInterstitalAd() { Engine.Print("ads: interstitial shown"); }
}

// The object the ad service answers to; it stays through scene loads.
public class MoPubAndroidManager : MonoBehaviour
{
    public static event Action onAdLoadedEvent;
    public static event Action onInterstitialLoadedEvent;
    internal static Action loading;

    internal static void BannerLoaded()
    {
        Engine.Print("ads: banner loaded");
        onAdLoadedEvent?.Invoke();
    }

    internal static void InterstitialLoaded()
    {
        Engine.Print("ads: interstitial loaded");
        onInterstitialLoadedEvent?.Invoke();
    }

    void Awake() { DontDestroyOnLoad(gameObject); }

    void Update()
    {
        Action loaded = loading;
        loading = null;
        loaded?.Invoke();
    }
}
