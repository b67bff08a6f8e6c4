using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each thing the game offers, through the scenes as the start builds them.</summary>
public class GameTests
{
    /// <summary>
    /// Subscribed once, in the static constructor. Engine.Reset does not clear sceneLoaded, so
    /// subscribing per test would run Build several times on each load.
    /// </summary>
    static GameTests() { SceneManager.sceneLoaded += Program.Build; }

    public GameTests()
    {
        // Reset destroys every object, including kept ones, because Destroy ignores the kept flag.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // The flag is static, so a paid purchase from one test would otherwise carry over into the
        // next.
        UnityPurchasing.completePurchases = false;
    }

    static void Boot()
    {
        // Three frames take the queued scene 0 to a running menu in scene 1, as
        // Start_LoadsMenuWithDefaultsAndKeepsOneManagersObject asserts.
        SceneManager.LoadScene(0);
        Engine.Run(3);
    }

    static GameObject Level(int scene = 2)
    {
        Boot();
        // The first frame applies the queued load at its end; the second runs the new objects'
        // Awake and Start. Player is null in scenes 0 and 1.
        SceneManager.LoadScene(scene);
        Engine.Run(2);
        return GameObject.Find("Player");
    }

    /// <summary>
    /// Counts exact matches only, so a record that merely starts with the text is not counted.
    /// </summary>
    static int Count(string record) => Engine.Records.Count(r => r == record);
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    static Vector3 At(string name) => GameObject.Find(name).transform.position;

    [Fact]
    public void Start_LoadsMenuWithDefaultsAndKeepsOneManagersObject()
    {
        Boot();
        Assert.Equal(1, Scene);
        // The -1 default tells a stored 0 apart from a missing key, so this checks that booting
        // writes NoAds as 0.
        Assert.Equal((0, 60, 0), (QualitySettings.vSyncCount, Application.targetFrameRate, PlayerPrefs.GetInt("NoAds", -1)));
        MainMenu menu = MainMenu.instance;
        Assert.Equal((true, false, false, true), (menu._SoundIsON.activeSelf, menu._SoundIsOFF.activeSelf, menu._TouchON.activeSelf, menu._TouchOFF.activeSelf));
        Assert.True(SoundController.instance._Music.isPlaying);
        // A destroyed object has left Engine.objects, so Find gives null and the implicit bool is
        // false.
        Assert.False(GameObject.Find("PreLoad"));
        Assert.True(GameObject.Find("Managers"));
        // A second FpsController on a fresh object must be gone after one frame while Managers
        // survives, leaving a single copy.
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<FpsController>();
        Engine.Run(1);
        Assert.False(copy);
        Assert.True(GameObject.Find("Managers"));
    }

    [Fact]
    public void Menu_ShowsSavedProgressAndToggles()
    {
        // Progress key "1" hides children 0 and 1 (Blocker2, Blocker3) but leaves child 2
        // (Blocker4) shown, as the assertion below checks.
        PlayerPrefs.SetInt("1", 1);
        PlayerPrefs.SetInt("Sound", 0);
        PlayerPrefs.SetInt("Control", 1);
        Boot();
        MainMenu menu = MainMenu.instance;
        Assert.Equal(0, PlayerPrefs.GetInt("rated"));
        Assert.True(PlayerPrefs.HasKey("0"));
        Transform blockers = menu._LevelBlockers.transform;
        Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => blockers.GetChild(i).gameObject.activeSelf));
        Assert.Equal((false, true, true, false), (menu._SoundIsON.activeSelf, menu._SoundIsOFF.activeSelf, menu._TouchON.activeSelf, menu._TouchOFF.activeSelf));
        Assert.False(SoundController.instance._Music.isPlaying);
    }

    [Fact]
    public void MenuNavigation_PlayBackLocked()
    {
        Boot();
        MainMenu menu = MainMenu.instance;
        menu.Play();
        Assert.Equal((true, false, false), (menu._Levels.activeSelf, menu._MainMenu.activeSelf, menu.panelRateUs.activeSelf));
        menu.Back();
        Assert.Equal((false, true), (menu._Levels.activeSelf, menu._MainMenu.activeSelf));
        menu.Locked();
        Assert.True(menu._LockedMessage.activeSelf);
        Assert.Equal(1, Count("Sound Locked"));
        menu.BackFromLocked();
        Assert.Equal((true, false), (menu._Levels.activeSelf, menu._LockedMessage.activeSelf));
        PlayerPrefs.SetInt("3", 1);
        // Once key "3" exists and nothing is rated, Play also opens the rate panel.
        menu.Play();
        Assert.True(menu.panelRateUs.activeSelf);
    }

    [Fact]
    public void LoadLevel_LoadsSceneWithButtonSoundButNotUnratedScene3()
    {
        Boot();
        // Unrated, LoadLevel(3) stays on scene 1 and opens the rate panel. It still plays the
        // Button sound, which makes the total two.
        MainMenu.instance.LoadLevel(3);
        Engine.Run(1);
        Assert.Equal(1, Scene);
        Assert.True(MainMenu.instance.panelRateUs.activeSelf);
        MainMenu.instance.LoadLevel(2);
        Engine.Run(1);
        Assert.Equal(2, Scene);
        Assert.Equal(2, Count("Sound Button"));
    }

    [Fact]
    public void SoundOnOff_StopsMusicAndEffectsThenStartsThem()
    {
        Boot();
        MainMenu.instance.SoundOnOff(false);
        MainMenu.instance.Locked();
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
        Assert.False(SoundController.instance._Music.isPlaying);
        Assert.Equal(0, Count("Sound Locked"));
        MainMenu.instance.SoundOnOff(true);
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(SoundController.instance._Music.isPlaying);
        // The single Button sound comes from SoundOnOff(true); while sound was off, Locked
        // recorded no effect.
        Assert.Equal(1, Count("Sound Button"));
    }

    [Fact]
    public void TouchControl_SavedChoiceShowsInMenuAndMovesTowardTouch()
    {
        Boot();
        MainMenu.instance.SetControl(0);
        MainMenu.instance.LoadLevel(2);
        Engine.Run(2);
        Assert.True(GameMenu.instance._Joystick.activeSelf);
        MainMenu.instance.SetControl(1);
        MainMenu.instance.LoadLevel(1);
        Engine.Run(2);
        Assert.Equal((true, false), (MainMenu.instance._TouchON.activeSelf, MainMenu.instance._TouchOFF.activeSelf));
        MainMenu.instance.LoadLevel(2);
        Engine.Run(2);
        Assert.False(GameMenu.instance._Joystick.activeSelf);
        Input.touches = new[] { new Touch { position = new Vector2(500, 0) } };
        Engine.Run(10);
        // Toward world (5, 0), clamped to 1 unit, at speed 3 for 10 frames.
        Assert.Equal(0.5f, At("Player").x, 3);
    }

    [Fact]
    public void DragControl_ClampsDeltaAndStopsAfterDeath()
    {
        GameObject player = Level();
        // Ten frames give 0.08 and -0.04 a frame. y moves half as far as x even though its delta
        // is a fifth of x's, so the delta is not scaled linearly.
        Input.touches = new[] { new Touch { deltaPosition = new Vector2(10, -2) } };
        Engine.Run(10);
        Assert.Equal(0.8f, At("Player").x, 3);
        Assert.Equal(-0.4f, At("Player").y, 3);
        // The drag is still held after the hit, yet x stays at 0.8 for ten frames.
        Program.Hit(player, "Enemy");
        Engine.Run(10);
        Assert.Equal(0.8f, At("Player").x, 3);
    }

    [Fact]
    public void EnemyHit_ResetsFollowersShowsAdAndRespawns()
    {
        GameObject player = Level();
        GameObject follower = GameObject.Find("Follower");
        Assert.Equal(new[] { follower }, player.GetComponent<PlayerController>().Followers);
        // Moved far away, so the reset below must bring it back to (3, -3).
        follower.transform.position = new Vector3(9, 9);
        Program.Hit(player, "Pickup");
        player.transform.position = new Vector3(1, 1);
        Program.Hit(player, "Enemy");
        Assert.Equal(new Vector3(3, -3), follower.transform.position);
        Assert.Equal((1, 1), (Count("Ad shown"), Count("Sound Lose")));
        Assert.Equal("Death count: 1", GameMenu.instance._Deaths.text);
        Assert.False(player.GetComponent<SpriteRenderer>().enabled || player.GetComponent<BoxCollider2D>().enabled);
        // The item collected before the death is active again afterwards.
        Assert.True(GameObject.Find("Pickup"));
        Engine.Run(61);
        // After 61 frames, renderer and collider are back on and the player is at the spawn (0,
        // 0), since no checkpoint was touched.
        Assert.True(player.GetComponent<SpriteRenderer>().enabled && player.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(Vector3.zero, player.transform.position);
        // With NoAds 1 the second death shows no ad but is still counted.
        PlayerPrefs.SetInt("NoAds", 1);
        Program.Hit(player, "Enemy");
        Assert.Equal(1, Count("Ad shown"));
        Assert.Equal("Death count: 2", GameMenu.instance._Deaths.text);
    }

    [Fact]
    public void Finish_CountsOnlyWithAllItemsAndUnlocksNextLevel()
    {
        GameObject player = Level();
        // Without the one item collected, the finish does nothing.
        Program.Trigger(player, "Finish");
        Assert.False(GameMenu.instance._Win.activeSelf);
        Program.Hit(player, "Pickup");
        Assert.False(GameObject.Find("Pickup"));
        Assert.Equal(1, Count("Sound PickUp"));
        Program.Trigger(player, "Finish");
        Assert.Equal(1, PlayerPrefs.GetInt("1"));
        Assert.Equal((true, false, false), (GameMenu.instance._Win.activeSelf, GameMenu.instance._Joystick.activeSelf, GameMenu.instance._PauseButton.activeSelf));
        Assert.Equal(1, Count("Sound Win"));

        // Reset rebuilds from scene 0. Build gives scene 36 the same layout, and finishing it
        // there shows LikeOrNot instead of Win.
        Engine.Reset();
        player = Level(36);
        Program.Hit(player, "Pickup");
        Program.Trigger(player, "Finish");
        Assert.True(GameMenu.instance._LikeOrNot.activeSelf);
        Assert.False(GameMenu.instance._Win.activeSelf);
    }

    [Fact]
    public void CheckpointMovesRespawnAndTeleportMovesPlayer()
    {
        GameObject player = Level();
        // Checkpoint at (5, 0) becomes the respawn point: after the death the player returns
        // there, not to the teleport exit (8, 4) or the spawn (0, 0).
        Program.Trigger(player, "Checkpoint");
        Program.Trigger(player, "Teleport");
        Assert.Equal(new Vector3(8, 4), player.transform.position);
        Program.Hit(player, "Enemy");
        Engine.Run(61);
        Assert.Equal(new Vector3(5, 0), player.transform.position);
    }

    [Fact]
    public void Patrol_WaitsThenWalksBackOrLoops()
    {
        foreach (bool loop in new[] { false, true })
        {
            // Each pass rebuilds the level so that the enemy starts fresh at Point0.
            Engine.Reset();
            Level();
            GameObject.Find("Enemy").GetComponent<FollowPath>().loop = loop;
            // 25 frames are less than the 30 frames of the 0.5 s start delay, so the enemy has not
            // moved.
            Engine.Run(25);
            Assert.Equal(new Vector3(2, 2), At("Enemy"));
            // 0.5 s delay, then 1/30 a frame: Point1 after 60 frames, Point2 after 60 more.
            Engine.Run(175);
            // By that timing, about 50 frames (some 1.7 units) remain past Point2. Without loop
            // the enemy heads back toward Point1 with x staying 4 and y near 2.3; with loop it
            // cuts diagonally toward Point0, to about (2.8, 2.8). Either way y is below 3.5.
            Assert.Equal(loop, At("Enemy").x < 3.99f);
            Assert.True(At("Enemy").y < 3.5f);
        }
    }

    [Fact]
    public void Follower_ChasesInRangeAndHoldsAfterReset()
    {
        GameObject player = Level();
        Follower follower = GameObject.Find("Follower").GetComponent<Follower>();
        Engine.Run(5);
        // The player at (0, 0) is about 4.24 units away, so the follower stays put. At (2, -1) the
        // distance is about 2.24 and it starts chasing.
        Assert.Equal(new Vector3(3, -3), follower.transform.position);
        player.transform.position = new Vector3(2, -1);
        Engine.Run(5);
        Assert.True(follower.transform.position.x < 3 && follower.transform.position.y > -3);
        // After ResetPos it holds its start for at least 30 frames and moves again within 65.
        follower.ResetPos();
        Engine.Run(30);
        Assert.Equal(new Vector3(3, -3), follower.transform.position);
        Engine.Run(35);
        Assert.NotEqual(new Vector3(3, -3), follower.transform.position);
    }

    [Fact]
    public void PingPong_KeepsWallVelocityAfterPlayerHit()
    {
        Level();
        GameObject ball = GameObject.Find("Ball");
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        Assert.Equal(new Vector3(1, 0), (Vector3)body.velocity);
        Assert.True(Physics2D.GetIgnoreLayerCollision(8, 8) && Physics2D.GetIgnoreLayerCollision(8, 10));
        float x = ball.transform.position.x;
        Engine.Run(60);
        // The engine moves the body by velocity × 1/60 each frame, so 60 frames at (1, 0) add
        // exactly 1 to x.
        Assert.Equal(x + 1, ball.transform.position.x, 3);
        body.velocity = new Vector2(0, -2);
        Program.Hit(ball, "Wall");
        body.velocity = new Vector2(5, 5);
        // The player hit replaces the velocity with the (0, -2) it had at the wall hit, not the
        // (5, 5) set just before.
        Program.Hit(ball, "Player");
        Assert.Equal(new Vector3(0, -2), (Vector3)body.velocity);
    }

    [Fact]
    public void InLevelMenu_PauseFreezesAndLoadsScenes()
    {
        GameObject player = Level();
        GameMenu.instance.Paused(true);
        // timeScale 0 makes deltaTime 0, so the held drag below moves nothing in five frames.
        Assert.Equal((0f, true), (Time.timeScale, GameMenu.instance._Paused.activeSelf));
        Input.touches = new[] { new Touch { deltaPosition = new Vector2(10, 0) } };
        Engine.Run(5);
        Assert.Equal(Vector3.zero, player.transform.position);
        GameMenu.instance.Paused(false);
        Assert.Equal((1f, false), (Time.timeScale, GameMenu.instance._Paused.activeSelf));
        GameMenu.instance.Win(false);
        Assert.True(GameMenu.instance._Win.activeSelf);
        Assert.Equal(1, Count("Sound Win"));
        GameMenu.instance.Win(true);
        Assert.True(GameMenu.instance._Finish.activeSelf);
        // LoadScene(false) goes from scene 2 to scene 3; LoadScene(true) returns to the menu,
        // scene 1.
        GameMenu.instance.LoadScene(false);
        Engine.Run(1);
        Assert.Equal(3, Scene);
        GameMenu.instance.LoadScene(true);
        Engine.Run(1);
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void LikeAndRate_RecordsRatingThatUnlocksScenes3And4()
    {
        GameObject player = Level(4);
        Program.Hit(player, "Pickup");
        // Finishing scene 4 while unrated sends the game back to scene 1.
        Program.Trigger(player, "Finish");
        Engine.Run(1);
        Assert.Equal(1, Scene);
        // Loads the scene directly, past the menu's rating check.
        SceneManager.LoadScene(4);
        Engine.Run(2);
        GameMenu menu = GameMenu.instance;
        menu.LikeActive();
        Assert.True(menu._LikeOrNot.activeSelf);
        menu.LikeOrNot(false);
        Assert.Equal((true, false), (menu._Finish.activeSelf, menu._LikeOrNot.activeSelf));
        menu.LikeOrNot(true);
        Assert.True(menu._Rate.activeSelf);
        menu.Rate(false);
        Assert.Equal((true, false), (menu._Finish.activeSelf, menu._Rate.activeSelf));
        Assert.DoesNotContain(Engine.Records, r => r.StartsWith("OpenURL"));
        // Rate(false) hid the panel, so it is shown again before Rate(true) is tested.
        menu._Rate.SetActive(true);
        menu.Rate(true);
        Assert.Single(Engine.Records, r => r.StartsWith("OpenURL market://details?id="));
        Assert.Equal((true, false, 1), (menu._Finish.activeSelf, menu._Rate.activeSelf, PlayerPrefs.GetInt("rated")));
        player = GameObject.Find("Player");
        Program.Hit(player, "Pickup");
        Program.Trigger(player, "Finish");
        Engine.Run(1);
        // Once rated, finishing scene 4 shows Win and stays in scene 4, and LoadLevel(3) now opens
        // scene 3.
        Assert.Equal(4, Scene);
        Assert.True(menu._Win.activeSelf);
        menu.LoadScene(true);
        Engine.Run(2);
        MainMenu.instance.LoadLevel(3);
        Engine.Run(1);
        Assert.Equal(3, Scene);
    }

    [Fact]
    public void BuyNoAds_UnpaidKeepsAdsPaidRemovesButton()
    {
        Boot();
        GetNoAds button = GameObject.Find("NoAdsButton").GetComponent<GetNoAds>();
        button.OpenClosePanel();
        Assert.True(button.BuyPanel.activeSelf);
        // Unpaid, the store is asked and the panel closes, but NoAds stays 0 and the button
        // remains.
        button.BuyNoAds();
        Assert.Equal(1, Count("Purchase asked noads"));
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.True(button);
        Assert.False(button.BuyPanel.activeSelf);
        UnityPurchasing.completePurchases = true;
        button.BuyNoAds();
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.False(button);
        // The button is destroyed by now, yet calling it still reaches the store, which makes two
        // requests.
        button.BuyNoAds();
        Assert.Equal(2, Count("Purchase asked noads"));
    }

    [Fact]
    public void SkipKey_FinishesLevelOnlyWhenPaid()
    {
        Level();
        Input.keysDown.Add(KeyCode.G);
        Engine.Run(1);
        Assert.Equal(1, Count("Purchase asked skip"));
        Assert.False(PlayerPrefs.HasKey("1") || GameMenu.instance._Win.activeSelf);
        UnityPurchasing.completePurchases = true;
        // keysDown is cleared at the end of each frame, so the key must be pressed again.
        Input.keysDown.Add(KeyCode.G);
        Engine.Run(1);
        Assert.True(PlayerPrefs.HasKey("1") && GameMenu.instance._Win.activeSelf);
    }

    [Fact]
    public void Analytics_StartsFacebookAndOneSignalAndLogs()
    {
        Boot();
        Assert.Equal(1, Count("Facebook ActivateApp"));
        Assert.Equal("YOUR_ONESIGNAL_APP_ID", OneSignal.appId);
        Assert.NotNull(OneSignal.notificationOpened);
        GoogleAnalytics.instance.LogHelpClick();
        GoogleAnalytics.instance.LogGameOver();
        Assert.Equal(1, Count("Analytics event Revive Click/Revive Click/Revive Click/1"));
        Assert.Equal(1, Count("Analytics screen GameOver"));
        // DestroyThis removes the analytics object, so Find no longer sees it.
        GoogleAnalytics.instance.DestroyThis();
        Assert.False(GameObject.Find("GoogleAnalytics"));
    }

    [Fact]
    public void ShowUnityAD_ShowsAnAd()
    {
        Boot();
        MainMenu.instance.ShowUnityAD();
        Assert.Equal(1, Count("Ad shown"));
    }
}
