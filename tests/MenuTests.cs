/*
 * Drives the menu scenes through text commands and checks what they show. It covers saved
 * progress, start-up popups, the level grid, the back key, sound options, the store, rating and
 * Google sign-in. Each test begins with Start, which clears the full-game purchase, then seeds
 * PlayerPrefs and reads back texts, printed lines or flags.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void MenuShowsEachDifficultysCurrentGameAndRecord()
    {
        Start();
        // The _1 keys belong to Normal. One completed level with 75 seconds shows as level 1 and
        // 1:15, and a record of 200 seconds shows as 3:20; Easy has no record, so it shows a dash.
        PlayerPrefs.SetInt("completed_1_0", 1);
        PlayerPrefs.SetInt("time_1_0", 75);
        PlayerPrefs.SetInt("recordLevel_1", 3);
        PlayerPrefs.SetInt("recordTime_1", 200);
        Run("show");
        Assert.Equal("Level: 0", Text("MainMenu/easyMode/currentgame/level"));
        Assert.Equal("Level: -", Text("MainMenu/easyMode/highscore/level"));
        Assert.Equal("Level: 1", Text("MainMenu/normalMode/currentgame/level"));
        Assert.Equal("Time: 1:15", Text("MainMenu/normalMode/currentgame/time"));
        Assert.Equal("Level: 3", Text("MainMenu/normalMode/highscore/level"));
        Assert.Equal("Time: 3:20", Text("MainMenu/normalMode/highscore/time"));
    }

    [Fact]
    public void StartUpPopupsFollowTheMenuStartCount()
    {
        // The first start shows the login popup because the network is off. Each later load counts
        // as one more start, and the array index is that start's count, so slots 0 and 1 stay
        // false.
        Start("net off", "show");
        Assert.True(Active("LoginPopup"));
        bool[] rate = new bool[7], purchase = new bool[7];
        for (int start = 2; start <= 6; start++)
        {
            Run("load Menu");
            rate[start] = Active("RatePopup");
            purchase[start] = Active("PurchasePopup");
        }
        // The rate popup comes only on the fourth start and the purchase popup only on the sixth.
        Assert.Equal(new[] { false, false, false, false, true, false, false }, rate);
        Assert.Equal(new[] { false, false, false, false, false, false, true }, purchase);

        // Rated and bought: neither popup comes again.
        Start("show");
        Get<Preferences>("Preferences").setHasRated(true);
        Store.SetBoughtForTest("fullgame", true);
        for (int start = 2; start <= 6; start++)
        {
            Run("load Menu");
            Assert.False(Active("RatePopup") || Active("PurchasePopup"));
        }
    }

    [Fact]
    public void LevelMenuUnlocksTheLevelAfterEachCompletedOne()
    {
        Start();
        PlayerPrefs.SetInt("completed_0_0", 1);
        PlayerPrefs.SetInt("time_0_0", 42);
        // Easy lives are saved as 1 but shown as 3, while Hard, set to 1 further down, keeps 1.
        PlayerPrefs.SetInt("life_0", 1);
        Run("tap easyMode");
        // Finishing level 1 in 42 seconds shows its time, unlocks level 2 and leaves level 3
        // locked.
        Assert.Equal("1 0:42", Text("LevelMenu/holder/level_1"));
        Assert.Equal("2", Text("LevelMenu/holder/level_2"));
        Assert.Equal("3 locked", Text("LevelMenu/holder/level_3"));
        // The holder has eight tiles in rows of four, so level 5 sits under level 1, further down
        // in z.
        Assert.Equal(8, Find("LevelMenu/holder").transform.Cast<Transform>().Count());
        Assert.Equal(Find("LevelMenu/holder/level_1").transform.position.x, Find("LevelMenu/holder/level_5").transform.position.x);
        Assert.True(Find("LevelMenu/holder/level_5").transform.position.z < Find("LevelMenu/holder/level_4").transform.position.z);
        Assert.Equal("0:42", Text("LevelMenu/bottombar/time"));
        Assert.Equal("3", Text("LevelMenu/bottombar/life"));
        Assert.Equal("Easy", Text("LevelMenu/bottombar/difficulty"));

        // Only Easy is topped up.
        Get<Preferences>("Preferences").setLife(2, 1);
        Run("back", "tap hardMode");
        Assert.Equal("1", Text("LevelMenu/bottombar/life"));
        Assert.Equal("Hard", Text("LevelMenu/bottombar/difficulty"));
    }

    [Fact]
    public void LevelGridScrollIsClampedAndADragDoesNotStartALevel()
    {
        Start("tap easyMode", "drag holder 100");
        // Dragging past either end stops the holder at z 33 one way and z 5 the other, and a drag
        // begun on a tile loads nothing.
        Assert.Equal(33f, Find("LevelMenu/holder").transform.position.z, 3);
        Run("drag holder -100");
        Assert.Equal(5f, Find("LevelMenu/holder").transform.position.z, 3);
        Run("drag level_1 16");
        Assert.False(Printed("scene: load Game"));
    }

    [Fact]
    public void UnlockedTileStartsItsLevelAndALockedOneDoesNothing()
    {
        // On Normal with nothing completed, level 2 is locked.
        Start("tap normalMode", "tap level_2");
        Assert.False(Printed("scene: load Game"));
        Run("tap level_1");
        Assert.True(Printed("scene: load Game"));
        Assert.True(Active("GameHandeler"));
        Preferences preferences = Get<Preferences>("Preferences");
        // Tapping level_1 stores level 1 and difficulty 1, Normal, for the Game scene.
        Assert.Equal(1, preferences.getCurrentLevel());
        Assert.Equal(1, preferences.getCurrentDifficulty());
    }

    [Fact]
    public void BackClosesOptionsThenLeavesTheLevelMenuThenQuits()
    {
        // Back first closes the options, the navbar back then returns to the main menu, and back
        // there sets the quit flag.
        Start("tap easyMode", "tap navbarOptions", "back");
        Assert.False(Active("OptionsMenu"));
        Assert.True(Active("LevelMenu"));
        Run("tap navbarBack");
        Assert.True(Active("MainMenu"));
        Run("back");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SoundTogglesAreShownAndKept()
    {
        // Tapping music twice turns it off and on again, so only sound effects end up off, and a
        // menu reload keeps both states.
        Start("tap navbarOptions", "tap optionsSFX", "tap optionsMusic", "tap optionsMusic");
        Assert.Equal("unchecked", Get<Renderer>("OptionsMenu/checkSFX").material.name);
        Assert.False(Active("SFX"));
        Run("tap navbarOptions", "load Menu", "tap navbarOptions");
        Assert.Equal("unchecked", Get<Renderer>("OptionsMenu/checkSFX").material.name);
        Assert.Equal("checked", Get<Renderer>("OptionsMenu/checkMusic").material.name);
        Assert.False(Active("SFX"));
        Assert.True(Active("Music"));
        Assert.Equal(Color.white, Get<TextMesh>("OptionsMenu/optionsGetFull").color);

        Store.SetBoughtForTest("fullgame", true);
        Run("tap navbarOptions", "load Menu", "tap navbarOptions");
        Assert.NotEqual(Color.white, Get<TextMesh>("OptionsMenu/optionsGetFull").color);
    }

    [Fact]
    public void RatingOpensTheMarketAndIsNotAskedAgain()
    {
        // Start's own menu load plus three more makes four starts, the one that asks for a rating.
        // Opening the market keeps the popup away on starts five to ten.
        Start("load Menu", "load Menu", "load Menu", "tap ratePopupOpen");
        Assert.True(Printed("url: open market://details?id=com.brick_breaker.game"));
        Assert.Equal(4, Engine.output.Count(l => l == "scene: load Menu"));
        for (int start = 5; start <= 10; start++)
        {
            Assert.False(Active("RatePopup"));
            Run("load Menu");
        }
    }

    [Fact]
    public void GetFullVersionOpensTheStoreOnlyWhileNotBought()
    {
        Start("tap navbarOptions", "tap optionsGetFull");
        Assert.True(Printed("store: page of fullgame opened"));
        Start();
        Store.SetBoughtForTest("fullgame", true);
        Run("tap navbarOptions", "tap optionsGetFull");
        Assert.False(Printed("store: page of fullgame opened"));
    }

    [Fact]
    public void SignInOnlineOrThroughTheInternetPopup()
    {
        // With the network on, showing the menu signs in, and logging out changes the button label
        // after a wait.
        Start("show");
        Assert.True(GPGS.IsLoggedIn());
        Run("tap navbarOptions", "tap optionsLogout", "wait 1");
        Assert.False(GPGS.IsLoggedIn());
        Assert.Equal("Login to Google", Text("OptionsMenu/optionsLogout"));

        Start("net off", "tap internetPopupOpen");
        Assert.True(Active("InternetPopup"));
        Run("net on", "tap internetPopupOpen", "tap loginPopupClose");
        Assert.True(GPGS.IsLoggedIn());
        Assert.False(Active("InternetPopup") || Active("LoginPopup"));
        Run("wait 1");
        Assert.Equal("Logout from Google", Text("OptionsMenu/optionsLogout"));
    }

    [Fact]
    public void LeaderboardsAndAchievementsNeedASignIn()
    {
        // Signed out, the leaderboard tap brings back the login popup instead of the screen.
        Start("net off", "tap internetPopupClose", "tap loginPopupClose", "tap navbarLeaderboards");
        Assert.True(Active("LoginPopup"));
        Run("net on", "tap loginPopupOpen", "tap navbarLeaderboards", "tap navbarAchievements");
        Assert.True(Printed("play games: leaderboards screen"));
        Assert.True(Printed("play games: achievements screen"));
    }

    [Fact]
    public void SubmitSendsEachRecordToItsLeaderboard()
    {
        Start("net off", "tap internetPopupClose", "tap loginPopupClose", "tap navbarOptions", "tap optionsSubmitHS");
        Assert.True(Active("LoginPopup"));
        Assert.DoesNotContain(Engine.output, l => l.StartsWith("play games: score"));
        Start();
        PlayerPrefs.SetInt("recordLevel_2", 4);
        Run("tap navbarOptions", "tap optionsSubmitHS");
        // Easy has no record and sends 0, and Hard sends its record of 4.
        Assert.True(Printed("play games: score 0 to leaderboard_easy_id"));
        Assert.True(Printed("play games: score 4 to leaderboard_hard_id"));
    }
}
