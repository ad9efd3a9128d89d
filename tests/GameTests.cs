using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class GameTests
{
    private static Ball Ball() { return Get<Ball>("Ball"); }
    private static Vector3 Velocity() { return Ball().GetComponent<Rigidbody>().velocity; }
    private static float Speed() { Vector3 v = Velocity(); return Mathf.Sqrt(v.x * v.x + v.z * v.z); }
    private static string Mesh(string brick) { return Get<Renderer>(brick + "/mesh").material.name; }

    [Fact]
    public void LevelIsLaidOutAndTheBallWaitsThenLaunches()
    {
        Start("tap easyMode", "tap level_1");
        Assert.Equal(new[] { "red", "green", "blue", "green", "red" }, Enumerable.Range(1, 5).Select(i => Mesh("brick_" + i)));
        Assert.Null(GameObject.Find("brick_6"));
        Run("move Player 3 -8", "show");
        Assert.Equal(3f, Ball().transform.position.x);
        // The waiting ball rides 0.6 above the paddle: -8 + 0.6 = -7.4.
        Assert.Equal(-7.4f, Ball().transform.position.z, 3);
        Run("tap Player");
        float degrees = Mathf.Atan2(Velocity().z, Velocity().x) * 180 / Mathf.PI;
        // Launch heads 10 degrees off straight up at speed 8.
        Assert.Equal(10f, System.Math.Abs(degrees - 90), 2);
        Assert.Equal(8f, Speed(), 3);
    }

    [Fact]
    public void HeadingIsKeptAwayFromTheHorizontalAndSpeedWithinBounds()
    {
        Level(1, "tap Player");
        Ball().GetComponent<Rigidbody>().velocity = new Vector3(-8, 0, -0.1f);
        Run("hit wallLeft");
        float degrees = Mathf.Atan2(Velocity().z, Velocity().x) * 180 / Mathf.PI;
        // A near-horizontal heading off the wall is expected to come out near -135 degrees, 45
        // from the horizontal.
        Assert.InRange(degrees, -136f, -134f);

        Ball().addSpeed(100);
        // Speed is capped at 16 and drifts back toward 15 over time.
        Assert.Equal(16f, Speed(), 3);
        Run("wait 5");
        Assert.Equal(15f, Speed(), 1);
        Ball().addSpeed(-100);
        // Speed has a floor of 4. Adding 3.9 to it is expected to give 8, not 7.9.
        Assert.Equal(4f, Speed(), 3);
        Ball().addSpeed(3.9f);
        Assert.Equal(8f, Speed(), 3);
    }

    [Fact]
    public void BricksCrackSurviveShowAndExplodeByType()
    {
        Level(2, "tap Player", "hit brick_1");
        Assert.Equal("red light crack", Mesh("brick_1"));
        Run("hit brick_1", "hit brick_1");
        Assert.Equal("red hard crack", Mesh("brick_1"));
        // Brick 6 of level 2 cannot be broken.
        Run("hit brick_6");
        Assert.True(Active("brick_6"));
        Assert.True(Printed("sound: hitSound"));

        Level(4, "tap Player");
        Assert.False(Get<Renderer>("brick_3/mesh").enabled);
        Run("hit brick_3");
        Assert.True(Get<Renderer>("brick_3/mesh").enabled);

        // Level 3: brick 8, exploding, has bricks 2 to 4, 7, 9 and 12 to 14 about it; the last
        // three have two hits of health.
        Level(3, "tap Player", "hit brick_8");
        Assert.True(Printed("sound: explosionSound"));
        Assert.Equal("red light crack", Mesh("brick_13"));
        int[] gone = { 2, 3, 4, 7, 8, 9 };
        // Bricks 12 to 14 survive the blast, and 13 shows the crack of its first hit.
        for (int i = 1; i <= 15; i++) Assert.Equal(!gone.Contains(i), Active("brick_" + i));

        // Sound effects off: no sound.
        Level(3);
        Get<Preferences>("Preferences").setSFXActivated(false);
        Engine.output.Clear();
        Run("tap Player", "hit brick_1");
        Assert.DoesNotContain(Engine.output, l => l.StartsWith("sound:"));
    }

    [Fact]
    public void DroppedPowerUpsChangeTheBallsWhenCaught()
    {
        Level(1, "tap Player", "hit brick_1");
        Assert.Equal("powerupSlower(Clone)", Find("Powerups").transform.Cast<Transform>().Single().name);
        Run("move Player -4.4 -8", "wait 4");
        Assert.Empty(Find("Powerups").transform.Cast<Transform>());
        Assert.True(Speed() < 7);

        // One that misses the paddle is gone all the same.
        Object.Instantiate(Ball().mPowers[0], new Vector3(6, 0, -6), Quaternion.identity);
        Run("wait 2");
        Assert.Null(GameObject.Find("powerupFaster(Clone)"));
        Object.Instantiate(Ball().mPowers[2], GameObject.Find("Player").transform.position, Quaternion.identity);
        Run("wait 0.1");
        Assert.True(Ball().isFireball());
    }

    [Fact]
    public void FireballHitsItsAreaAndEndsAfterTenSecondsOfPlay()
    {
        Level(1, "tap Player");
        Ball().setFireball(true);
        Assert.Equal("fireball", Get<Renderer>("Ball").material.name);
        Run("hit brick_1");
        Assert.True(Printed("sound: explosionSound"));
        Assert.False(Active("brick_1") || Active("brick_2"));
        Assert.True(Active("brick_3"));
        // The 5 seconds paused do not count, so 8.5 seconds of play keeps the fireball and 2 more
        // pass the 10-second limit.
        Run("back", "wait 5", "back", "wait 8.5");
        Assert.True(Ball().isFireball());
        Run("wait 2");
        Assert.False(Ball().isFireball());
        Assert.Equal("ball", Get<Renderer>("Ball").material.name);

        // Level 3: an exploding brick in the area; what its chain broke is not broken again.
        Level(3, "tap Player");
        Ball().setFireball(true);
        Run("hit brick_8");
        // Nine break sounds in all, so no brick is counted twice.
        Assert.Equal(9, Engine.output.FindAll(l => l == "sound: breakSound").Count);
    }

    [Fact]
    public void BackPausesAndResumesTheBall()
    {
        Level(1, "tap Player");
        Vector3 before = Velocity();
        Run("back");
        Assert.Equal(0f, Speed());
        Run("wait 1", "back");
        Assert.Equal(before, Velocity());
    }

    [Fact]
    public void LostBallsCostLivesUntilTheGameEnds()
    {
        Start();
        // Keys read completed_{difficulty}_{level index}, so this marks Normal level 1 done and
        // unlocks level 2.
        PlayerPrefs.SetInt("completed_1_0", 1);
        Run("tap normalMode", "tap level_2", "tap Player", "move Ball 0 -20");
        Preferences preferences = Get<Preferences>("Preferences");
        // Three lives, one lost. Losing the rest ends the game, and lives are back at 3.
        Assert.Equal(2, preferences.getLife(1));
        Assert.False(Ball().isActive());
        Run("move Ball 0 -20", "move Ball 0 -20");
        Assert.True(Active("MainMenu"));
        Assert.Equal(3, preferences.getLife(1));
        Assert.Equal("Level: 0", Text("MainMenu/normalMode/currentgame/level"));
    }

    [Fact]
    public void WinningSavesTheLevelAndReturnsToTheMenu()
    {
        // The 3 seconds paused are left out of the time, which leaves 0:01.
        Start("tap easyMode", "tap level_1", "tap Player", "wait 1", "back", "wait 3", "back");
        for (int i = 1; i <= 5; i++) Run("hit brick_" + i);
        Assert.True(Active("MainMenu"));
        Assert.Equal("Level: 1", Text("MainMenu/easyMode/currentgame/level"));
        Assert.Equal("Time: 0:01", Text("MainMenu/easyMode/currentgame/time"));
        Assert.Equal("Level: 1", Text("MainMenu/easyMode/highscore/level"));
        Run("tap easyMode");
        Assert.Equal("2", Text("LevelMenu/holder/level_2"));
        Assert.Equal("3 locked", Text("LevelMenu/holder/level_3"));
    }

    [Fact]
    public void LevelIsWonWithOnlyUnbreakableBricksLeft()
    {
        Level(2, "tap Player");
        // Hits needed per breakable brick of level 2. Brick 9 is kept for last to show the level
        // is not won before it.
        foreach (int i in new[] { 1, 1, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 5, 5, 7, 8, 10 }) Run("hit brick_" + i);
        Assert.True(Active("GameHandeler"));
        Run("hit brick_9");
        Assert.True(Active("MainMenu"));
        Assert.Equal("Level: 2", Text("MainMenu/easyMode/currentgame/level"));
    }

    [Fact]
    public void FpsCounterShowsTheFramesOfTheLastSecond()
    {
        Level(1, "wait 2.5");
        // 50 frames in the last second means each frame advances 0.02 seconds.
        Assert.StartsWith("FPS: 50 (", Get<GUIText>("FPS").text);
    }
}
