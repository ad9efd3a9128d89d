/*
 * Builds the Menu and Game scenes in code for Host. Build always makes the camera and then fills
 * Menu or Game; any other scene name gets only the camera. Make, Solid, Text, Paint and Prefab are
 * small factories that the two builders share. Objects that the game's scripts look up by name or
 * by child name are given exactly those names, and the prefabs are wired into the handlers'
 * fields.
 */
using UnityEngine;

// The host's part: builds the Menu and Game scenes with the objects, names, components, prefabs
// and collider sizes that the game's scripts look up. Materials are named placeholders.
public static class Scenes
{
    public static string current;

    public static void Build(string scene)
    {
        // current keeps the name of the last scene built. The camera sits at height 50 above the
        // origin.
        current = scene;
        var camera = Make("Main Camera", null, 0, 0, 50);
        camera.AddComponent<Camera>();
        if (scene == "Menu") Menu();
        else if (scene == "Game") Game();
    }

    /// <summary>
    /// Coordinates come as x, z, then the optional height y, so Make("Main Camera", null, 0, 0, 50)
    /// places the camera at (0, 50, 0).
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float z = 0, float y = 0)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, z);
        if (parent != null) o.transform.parent = parent.transform;
        return o;
    }

    // An object that a tap or a ball can meet.
    private static GameObject Solid(string name, GameObject parent, float x, float z, float y, Vector3 size, bool trigger = false)
    {
        var o = Make(name, parent, x, z, y);
        Collider c = o.AddComponent<Collider>();
        c.size = size;
        c.isTrigger = trigger;
        return o;
    }

    private static TextMesh Text(GameObject o, string text = "")
    {
        TextMesh t = o.AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    private static Renderer Paint(GameObject o, string material)
    {
        Renderer r = o.AddComponent<Renderer>();
        r.material = new Material(material);
        return r;
    }

    /// <summary>
    /// Prefabs always sit at height 0 and carry isPrefab, which keeps them out of Host's listing.
    /// </summary>
    private static T Prefab<T>(string name, float x = 0, float z = 0) where T : Component
    {
        var o = new GameObject(name) { isPrefab = true };
        o.transform.position = new Vector3(x, 0, z);
        return o.AddComponent<T>();
    }

    private static void Menu()
    {
        // Prefabs first, then the handler, so that it starts before the menus it hides.
        Preferences preferences = Prefab<Preferences>("Preferences");
        preferences.mAdsPrefab = Prefab<MoPubAndroidManager>("MoPubAndroidManager").transform;
        preferences.mServerDataPrefab = Prefab<ServerData>("ServerData").transform;
        AdManager ads = Prefab<AdManager>("AdManager");
        ads.mUseBannersAds = ads.mUseInterstitial = ads.mUseLimitedAds = true;
        ads.mBannerID = ads.mInterstitialID = "test";
        ads.mLimitedAdsAmount = 2;
        ads.mLimitedAdsTime = 3600;
        preferences.mAdmanagerPrefab = ads.transform;
        // The tile template needs a TextMesh because LevelObject.initialize writes the level
        // number, lock state and time into it.
        LevelObject tile = Prefab<LevelObject>("level", -31.5f, 0);
        tile.gameObject.AddComponent<Collider>().size = new Vector3(20, 1, 20);
        Text(tile.gameObject);

        MenuHandeler handler = Make("MenuHandeler").AddComponent<MenuHandeler>();
        handler.mPreferencesPrefab = preferences;
        handler.mLevelPrefab = tile;

        var main = Make("MainMenu");
        // The modes stand at z 60, 30 and 0. Each holds currentgame and highscore parts, and each
        // part has level and time texts.
        string[] modes = { "easyMode", "normalMode", "hardMode" };
        for (int i = 0; i < modes.Length; i++)
        {
            var mode = Solid(modes[i], main, 0, 60 - 30 * i, 0, new Vector3(40, 1, 20));
            foreach (string part in new[] { "currentgame", "highscore" })
            {
                var p = Make(part, mode);
                Text(Make("level", p));
                Text(Make("time", p));
            }
        }
        var levelMenu = Make("LevelMenu");
        Make("holder", levelMenu, 0, 5);
        var bar = Make("bottombar", levelMenu, 0, -40);
        foreach (string part in new[] { "time", "life", "difficulty" }) Text(Make(part, bar));
        var navbar = Make("navbar");
        string[] navItems = { "navbarOptions", "navbarBack", "navbarLeaderboards", "navbarAchievements" };
        // The nav items run at x -45, -15, 15 and 45 along z -60.
        for (int i = 0; i < navItems.Length; i++) Solid(navItems[i], navbar, -45 + 30 * i, -60, 0, new Vector3(20, 1, 10));

        var options = Make("OptionsMenu", null, 0, 0, 5);
        OptionsMenu optionsMenu = options.AddComponent<OptionsMenu>();
        optionsMenu.mCheckedMaterial = new Material("checked");
        optionsMenu.mUncheckedMaterial = new Material("unchecked");
        string[] optionItems = { "optionsSFX", "optionsMusic", "optionsRateGame", "optionsGetFull", "optionsLogout", "optionsSubmitHS" };
        // The option rows sit at x 100, from z 60 down to -40 in steps of 20, and each row's text
        // shows its own object name.
        for (int i = 0; i < optionItems.Length; i++)
            Text(Solid(optionItems[i], options, 100, 60 - 20 * i, 5, new Vector3(30, 1, 10)), optionItems[i]);
        // The check marks sit at height 6, just above the options at 5, beside the SFX row at z 60
        // and the Music row at z 40.
        Paint(Make("checkSFX", options, 120, 60, 6), "checked");
        Paint(Make("checkMusic", options, 120, 40, 6), "checked");
        var sound = Make("Sound");
        Make("Music", sound).AddComponent<AudioSource>();
        Make("SFX", sound).AddComponent<AudioSource>();

        string[] popups = { "PurchasePopup", "RatePopup", "LoginPopup", "InternetPopup" };
        for (int i = 0; i < popups.Length; i++)
        {
            var popup = Make(popups[i], null, 200 + 100 * i, 0, 10);
            // Lowercasing the first letter gives names such as purchasePopupClose and
            // purchasePopupOpen. The popups are spaced 100 apart, starting from x 200.
            string prefix = char.ToLower(popups[i][0]) + popups[i].Substring(1);
            Solid(prefix + "Close", popup, 200 + 100 * i, -10, 10, new Vector3(20, 1, 10));
            Solid(prefix + "Open", popup, 200 + 100 * i, 10, 10, new Vector3(20, 1, 10));
        }
        Text(Make("loadingScreen", null, 0, 0, 20), "Loading...");

        // Kept objects are made once.
        if (GameObject.Find("Store") != null) return;
        // Store and Statistics outlive scene loads through DontDestroyOnLoad, so the Store check
        // above stops a second Menu build from making them again. GPGS is made in the same block.
        var store = Make("Store");
        store.AddComponent<Store>();
        Object.DontDestroyOnLoad(store);
        var gpgs = Make("GPGS");
        gpgs.AddComponent<MyGameServices>();
        gpgs.AddComponent<GPGS>();
        var statistics = Make("Statistics");
        statistics.AddComponent<Statistics>();
        Object.DontDestroyOnLoad(statistics);
    }

    private static void Game()
    {
        var handlerObject = Make("GameHandeler");
        GameHandeler handler = handlerObject.AddComponent<GameHandeler>();
        MaterialHandeler materials = handlerObject.AddComponent<MaterialHandeler>();
        // The colour sets are laid out to match MaterialHandeler.getMaterials, which starts at
        // (color + 1) * 3. Colour -1 gives index 0, the explosive set, and colour 1 gives index 6:
        // green, green light crack, green hard crack.
        string[] colors = { "explosive", "red", "green", "blue" };
        materials.mMaterials = new Material[colors.Length * 3];
        for (int i = 0; i < colors.Length; i++)
        {
            materials.mMaterials[3 * i] = new Material(colors[i]);
            materials.mMaterials[3 * i + 1] = new Material(colors[i] + " light crack");
            materials.mMaterials[3 * i + 2] = new Material(colors[i] + " hard crack");
        }
        // The order matters because playSound(n) plays mSounds[n - 1]: 1 is the hit, 2 the break
        // and 3 the explosion.
        string[] sounds = { "hitSound", "breakSound", "explosionSound" };
        handler.mSounds = new AudioSource[sounds.Length];
        for (int i = 0; i < sounds.Length; i++) handler.mSounds[i] = Make(sounds[i], handlerObject).AddComponent<AudioSource>();

        // The paddle must be named Player, because GameHandeler and Powerup find it by that name
        // and Powerup checks other.name against it.
        Solid("Player", null, 0, -8, 0, new Vector3(3, 1, 0.5f)).AddComponent<Player>();
        // The side walls at x -7 and 7 and the top wall at z 10 bound the field.
        Solid("wallLeft", null, -7, 0, 0, new Vector3(1, 1, 30));
        Solid("wallRight", null, 7, 0, 0, new Vector3(1, 1, 30));
        Solid("wallTop", null, 0, 10, 0, new Vector3(15, 1, 1));
        Make("Powerups");
        var fps = Make("FPS");
        fps.AddComponent<GUIText>();
        fps.AddComponent<Debug2>();

        ParticleSystem breakParticle = Prefab<ParticleSystem>("break");
        breakParticle.gameObject.AddComponent<Renderer>();
        ParticleSystem explosion = Prefab<ParticleSystem>("explosion");

        // GameHandeler.Start lays the bricks out from this position with a 10% gap. Going by this
        // 2 by 1 collider, the steps are 2.2 along x and 1.1 along z. With five bricks a row,
        // brick 5 sits at x 4.4 and brick 6 starts the next row at z 4.9.
        Brick brick = Prefab<Brick>("brick", -4.4f, 6);
        brick.tag = "Brick";
        brick.gameObject.AddComponent<Collider>().size = new Vector3(2, 1, 1);
        brick.mBreakParticle = breakParticle.transform;
        Paint(Make("mesh", brick.gameObject, -4.4f, 6), "none");
        Paint(Make("shadow", brick.gameObject, -4.4f, 6), "shadow");
        // The child must be named trigger, because GameHandeler.Start looks it up by that name to
        // take its BallCollisionTracker.
        Solid("trigger", brick.gameObject, -4.4f, 6, 0, new Vector3(3, 1, 1.6f), true).AddComponent<BallCollisionTracker>();
        handler.mBrickPrefab = brick;

        Ball ball = Prefab<Ball>("Ball", 0, -8);
        ball.tag = "Ball";
        ball.gameObject.AddComponent<Rigidbody>();
        ball.gameObject.AddComponent<Collider>().size = new Vector3(0.5f, 1, 0.5f);
        Paint(ball.gameObject, "ball");
        ball.mNormalMaterial = new Material("ball");
        ball.mFireballMaterial = new Material("fireball");
        ball.mStickyBallOffset = -0.6f;
        ball.mBallScoreOffset = -1f;
        ball.mExplosionPrefab = explosion.transform;
        var trails = Make("Trails", ball.gameObject, 0, -8);
        ball.mNormalTrail = Make("normalTrail", trails, 0, -8).transform;
        ball.mFireTrail = Make("fireTrail", trails, 0, -8).transform;
        // The fireball trigger, at 5 by 4, is much larger than the ball's own 0.5 by 0.5 collider.
        ball.mFireballObject = Solid("fireball", ball.gameObject, 0, -8, 0, new Vector3(5, 1, 4), true).AddComponent<BallCollisionTracker>();
        string[] powers = { "powerupFaster", "powerupSlower", "powerupFireball" };
        ball.mPowers = new Transform[powers.Length];
        for (int i = 0; i < powers.Length; i++)
        {
            Powerup power = Prefab<Powerup>(powers[i]);
            // mType follows the array order as Powerup.OnTriggerEnter reads it: 1 faster, 2
            // slower, 3 fireball. The collider is a trigger, so the catch arrives through
            // OnTriggerEnter.
            power.mType = i + 1;
            Collider c = power.gameObject.AddComponent<Collider>();
            c.isTrigger = true;
            Paint(power.gameObject, powers[i]);
            ball.mPowers[i] = power.transform;
        }
        handler.mBallPrefab = ball;
    }
}
