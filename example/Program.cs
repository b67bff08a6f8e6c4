// The start: does the engine's part. Build makes each scene's objects in code, as the scenes would hold
// them; Main loads scene 0, runs frames, feeds touches, button presses and collisions, and prints what
// the game does. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game without the Unity editor. Build answers each applied scene load by creating that
/// scene's objects and wiring their script fields, and Main plays one run by loading scene 0,
/// advancing frames with Engine.Run and feeding input between them. Build must be subscribed before
/// the first LoadScene, because a queued load is applied only at the end of a frame, which then
/// calls the handler. Hit and Trigger deliver collisions by SendMessage, since the frame loop
/// detects none, and the tests reuse Build, Hit and Trigger.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SceneManager.sceneLoaded += Build;
        // LoadScene only queues index 0. The first of these frames applies it at its end, calling
        // Build, and the next frames run the new scripts' Awake and Start.
        SceneManager.LoadScene(0);
        Engine.Run(3);
        Say("Menu: Play, then level 1");
        MainMenu.instance.Play();
        MainMenu.instance.LoadLevel(2);
        Engine.Run(2);
        GameObject player = GameObject.Find("Player");
        Say("Drag right for half a second");
        // A drag is a touch that carries a deltaPosition. It stays in Input.touches for all 30
        // frames, half a second at 1/60 s each, until the empty array replaces it.
        Input.touches = new[] { new Touch { deltaPosition = new Vector2(10, 0) } };
        Engine.Run(30);
        Input.touches = new Touch[0];
        Say("Player at " + player.transform.position);
        Say("The patrolling enemy hits the player");
        Hit(player, "Enemy");
        // 61 frames are just over one second at 1/60 s a frame, the wait after which the tests
        // find the player respawned.
        Engine.Run(61);
        Say("Player back at " + player.transform.position + ", " + GameMenu.instance._Deaths.text);
        Say("Pick up the item and reach the finish");
        // The level's finish counts only once its single item is collected, so the pickup has to
        // come first.
        Hit(player, "Pickup");
        Trigger(player, "Finish");
        Say("Win panel shown: " + GameMenu.instance._Win.activeSelf);
        GameMenu.instance.LoadScene(true);
        Engine.Run(2);
        // Child 1 is the object named Blocker3, since Build adds the blockers in order starting
        // from Blocker2.
        Say("Level 2 unlocked: " + !MainMenu.instance._LevelBlockers.transform.GetChild(1).gameObject.activeSelf);
    }

    static void Say(string what) => Console.WriteLine(what);

    /// <summary>
    /// Calls OnCollisionEnter2D on every script of the first object that declares it, with the
    /// named object wrapped in a Collision2D. The tests also pass objects other than the player,
    /// such as the ball.
    /// </summary>
    public static void Hit(GameObject player, string other) =>
        player.SendMessage("OnCollisionEnter2D", new Collision2D(GameObject.Find(other)));

    public static void Trigger(GameObject player, string other) =>
        player.SendMessage("OnTriggerEnter2D", GameObject.Find(other).GetComponent<BoxCollider2D>());

    /// <summary>
    /// Runs on each applied load. Index 0 builds the managers, 1 builds the main menu, and every
    /// other index builds the same level layout, so scenes 3, 4 and 36 are copies of scene 2.
    /// </summary>
    public static void Build(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 0)
        {
            Make("PreLoad").AddComponent<PreLoad>();
            GameObject managers = Make("Managers");
            managers.AddComponent<FpsController>();
            SoundController sound = managers.AddComponent<SoundController>();
            sound._Music = managers.AddComponent<AudioSource>();
            sound._Effects = managers.AddComponent<AudioSource>();
            // One clip per PlaySounds name in enum order, so (int)sound indexes the matching clip
            // and its name appears in the "Sound …" record.
            sound._Clips = Array.ConvertAll(Enum.GetNames(typeof(PlaySounds)), n => new AudioClip { name = n });
            managers.AddComponent<AdsController>();
            managers.AddComponent<Purchaser>();
            GameObject analytics = Make("GoogleAnalytics", managers.transform);
            analytics.AddComponent<GoogleAnalytics>()._V4 = analytics.AddComponent<GoogleAnalyticsV4>();
        }
        else if (scene.buildIndex == 1)
        {
            MainMenu menu = Make("Canvas").AddComponent<MainMenu>();
            menu._MainMenu = Make("MainMenu");
            menu._Levels = Make("Levels", active: false);
            menu._LevelBlockers = Make("LevelBlockers", menu._Levels.transform);
            // Makes 35 blockers, Blocker2 to Blocker36, so child i is Blocker(i + 2); for example,
            // child 0 is Blocker2.
            for (int level = 2; level <= 36; level++)
                Make("Blocker" + level, menu._LevelBlockers.transform);
            menu._LockedMessage = Make("LockedMessage", active: false);
            menu.panelRateUs = Make("RateUs", active: false);
            menu._SoundIsON = Make("SoundIsON");
            menu._SoundIsOFF = Make("SoundIsOFF");
            menu._TouchON = Make("TouchON");
            menu._TouchOFF = Make("TouchOFF");
            Make("NoAdsButton").AddComponent<GetNoAds>().BuyPanel = Make("BuyPanel", active: false);
        }
        else
        {
            GameMenu menu = Make("GameMenu").AddComponent<GameMenu>();
            menu._Win = Make("Win", active: false);
            menu._Finish = Make("Finish panel", active: false);
            menu._LikeOrNot = Make("LikeOrNot", active: false);
            menu._Rate = Make("Rate", active: false);
            menu._Paused = Make("Paused", active: false);
            menu._Joystick = Make("Joystick");
            menu._PauseButton = Make("PauseButton");
            menu._Deaths = Make("Deaths").AddComponent<Text>();
            Make("Main Camera", tag: "MainCamera").AddComponent<Camera>();
            Make("RotatorGiveSpeed").AddComponent<Animator>();

            GameObject player = Make("Player", tag: "Player");
            PlayerController controller = player.AddComponent<PlayerController>();
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<SpriteRenderer>();
            player.AddComponent<BoxCollider2D>();
            Make("Sprite", player.transform).AddComponent<SpriteRenderer>();
            controller._Particle = Make("Particle", active: false);
            controller._Splash = Make("Splash", active: false);
            controller.Followers = new List<GameObject>();
            controller._CollectAmount = 1;

            FollowPath patrol = Make("Enemy", x: 2, y: 2, tag: "Enemy").AddComponent<FollowPath>();
            patrol.path = new[] { Make("Point0", x: 2, y: 2).transform, Make("Point1", x: 4, y: 2).transform, Make("Point2", x: 4, y: 4).transform };
            patrol.followSpeed = 2;
            patrol.startDelay = 0.5f;
            Make("Follower", x: 3, y: -3, tag: "Enemy").AddComponent<Follower>();
            GameObject ball = Make("Ball", x: -3, y: 3, tag: "Enemy");
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<PingPong>().gravityCenter = Make("GravityCenter", x: 1, y: 0).transform;
            Make("Wall", x: -5, y: 0, tag: "Wall");
            Make("Pickup", x: 1, y: 1, tag: "Pick");
            Make("Checkpoint", x: 5, y: 0, tag: "Save").AddComponent<BoxCollider2D>();
            GameObject teleport = Make("Teleport", x: 6, y: 0, tag: "Teleport");
            teleport.AddComponent<BoxCollider2D>();
            // A child of Teleport. Positions are world positions here, so it sits at (8, 4)
            // whatever its parent's position.
            Make("TeleportExit", teleport.transform, x: 8, y: 4);
            Make("Finish", x: 9, y: 0, tag: "Finish").AddComponent<BoxCollider2D>();
        }
    }

    /// <summary>
    /// Sets the parent before the position. Because positions in this engine are world positions, x
    /// and y are absolute, not relative to the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.position = new Vector3(x, y);
        made.SetActive(active);
        return made;
    }
}
