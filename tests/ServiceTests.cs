/*
 * Checks the services behind the menu through printed lines and saved preferences: ad loading and
 * the hourly view limit, the full version turning ads off, analytics sessions on Android only,
 * Play Games reporting, and the store check made by the preferences.
 */
using UnityEngine;
using Xunit;
using static Play;

public class ServiceTests
{
    [Fact]
    public void AdsLoadHiddenThenShowUntilTheLimit()
    {
        Start("show");
        Assert.True(Printed("ads: banner created (, BottomCenter)"));
        // The banner is hidden on the line right after it loads.
        Assert.Equal("ads: banner hidden", Engine.output[Engine.output.IndexOf("ads: banner loaded") + 1]);
        Assert.True(Printed("ads: interstitial loaded"));
        Assert.False(Printed("ads: interstitial shown"));
        // Four more menu loads show only two interstitials, which matches the stored view count.
        Run("load Menu", "load Menu", "load Menu", "load Menu");
        Assert.Equal(2, Engine.output.FindAll(l => l == "ads: interstitial shown").Count);
        Assert.Equal(2, PlayerPrefs.GetInt("currentViewedAds"));
    }

    [Fact]
    public void LimitWindowResetsWithTheServerTime()
    {
        Start("show");
        AdManager ads = Get<AdManager>("AdManager");
        ads.mCurrentViewedAds = 2;
        // One second short of an hour after the last view, two views still block ads. At 3600
        // seconds the count resets and the server time becomes the new last view time.
        ads.mServerTime = ads.mLastViewedTime + 3599;
        ads.Load();
        Assert.False(ads.CanShowAd());
        ads.mServerTime = ads.mLastViewedTime + 3600;
        ads.Load();
        Assert.True(ads.CanShowAd());
        Assert.Equal(ads.mServerTime, PlayerPrefs.GetInt("lastViewedTime"));
    }

    [Fact]
    public void FullVersionStopsAds()
    {
        // Host.Start is called directly because Play.Start would clear this purchase.
        Store.SetBoughtForTest("fullgame", true);
        Host.Start();
        Run("load Menu", "load Menu");
        Assert.True(Get<AdManager>("AdManager").mFullVersion);
        Assert.False(Printed("ads: interstitial shown"));
    }

    [Fact]
    public void AnalyticsSessionFollowsStartPauseAndQuit()
    {
        Start("show");
        Assert.True(Printed("java: com.flurry.android.FlurryAgent.onPageView()"));
        Engine.output.Clear();
        // The resume sent at launch starts no second session.
        Run("pause off", "pause on", "pause off");
        // Pausing ends the session, resuming starts a new one, and quitting ends it again, which
        // gives the six lines below.
        Engine.SendAll("OnApplicationQuit");
        Assert.Equal(new[] {
            "java: com.flurry.android.FlurryAgent.logEvent(Session ended)",
            "java: com.flurry.android.FlurryAgent.onEndSession(com.unity3d.player.UnityPlayer.currentActivity)",
            "java: com.flurry.android.FlurryAgent.onStartSession(com.unity3d.player.UnityPlayer.currentActivity, YOUR_FLURRY_API_KEY)",
            "java: com.flurry.android.FlurryAgent.logEvent(Session start)",
            "java: com.flurry.android.FlurryAgent.logEvent(Session ended)",
            "java: com.flurry.android.FlurryAgent.onEndSession(com.unity3d.player.UnityPlayer.currentActivity)" },
            Engine.output.FindAll(l => l.StartsWith("java:")));

        // Off Android it stays silent.
        Engine.Reset();
        // On a non-Android platform no Java call is printed.
        Application.platform = RuntimePlatform.WindowsEditor;
        Engine.Build("Menu");
        Run("show");
        Assert.DoesNotContain(Engine.output, l => l.StartsWith("java:"));
    }

    [Fact]
    public void PlayGamesReportsOnlySignedInAndKnownNames()
    {
        Start("net off");
        // A score sent while signed out, or an unknown name sent while signed in, prints nothing.
        Assert.Equal("leaderboard_normal_id", GPGS.mData["leaderboard_normal"]);
        GPGS.AddLeaderboardScore("leaderboard_easy", 5);
        Run("net on", "tap internetPopupOpen");
        GPGS.AddLeaderboardScore("leaderboard_unknown", 6);
        GPGS.AddAchievement("achievement_unknown");
        Assert.DoesNotContain(Engine.output, l => l.StartsWith("play games: score") || l.StartsWith("play games: achievement"));
        GPGS.AddLeaderboardScore("leaderboard_easy", 7);
        Assert.True(Printed("play games: score 7 to leaderboard_easy_id"));
    }

    [Fact]
    public void PreferencesWaitForTheStoreBeforeAskingForTheFullVersion()
    {
        // With the store not ready at start, the purchase set after Start is still seen once a
        // frame runs.
        Store.initialized = false;
        Start();
        Store.SetBoughtForTest("fullgame", true);
        Engine.Frame();
        Assert.True(Get<Preferences>("Preferences").isFullVersion());
        Assert.True(Printed("store: fullgame bought"));

        Store.initialized = false;
        Start("show");
        Assert.False(Get<Preferences>("Preferences").isFullVersion());
        Assert.True(Printed("store: fullgame not bought"));
    }
}
