/*
 * Drives the menu and game scenes as a player would. Play.Scene loads a scene, optionally with a
 * tut pref. Play.Do runs scripted clicks, keys, drags and waits, and Host.Frame and
 * Host.SetTouches step time and feed touches. The angle helpers pass through DeltaAngle, so they
 * come out signed in -180..180. Sail prepares the open-sea game scene that the steering, speed and
 * camera tests share. Most tests end by asserting that Host.Errors is empty, so any error logged
 * during the run fails them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Menu, rate and share (M1-M3), the tutorial (T1, T2), touches (I1), steering, sailing, camera and sea (S1-S3).</summary>
public class MenuSailingTests
{
    static string SceneName => SceneManager.GetActiveScene().name;
    /// <summary>
    /// The menus slide by their RectTransform's local y, so this reads how far a panel has moved.
    /// </summary>
    static float Y(GameObject go) => go.GetComponent<RectTransform>().localPosition.y;
    // The wheel's angle is -offset; the holder's yaw is the course change the wheel asks for.
    static float WheelAngle => Mathf.DeltaAngle(0, GameObject.Find("SteeringWheel").transform.localRotation.eulerAngles.z);
    static float HolderYaw => Mathf.DeltaAngle(0, GameObject.Find("WayPointHolder").transform.localRotation.eulerAngles.y);
    /// <summary>
    /// Signed ship yaw: negative is a turn to the left, as the A key produces in S2.
    /// </summary>
    static float Heading => Mathf.DeltaAngle(0, GameObject.Find("Player").transform.eulerAngles.y);
    static Touch T(int id, TouchPhase phase, float x, float y) => new Touch { fingerId = id, phase = phase, position = new Vector2(x, y) };
    // Open sea (Play.Scene leaves out the map past the tutorial) and no waves, so nothing stops the ship.
    static void Sail()
    {
        // WaveManager is switched off before the first frame runs, so no wave has started.
        Play.Scene(1);
        Play.Get<WaveManager>("Managers").enabled = false;
        Host.Frame();
    }
    /// <summary>
    /// Compares by distance, not per component, and puts both vectors in the failure message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) => Assert.True(Vector3.Distance(expected, actual) < tolerance, expected + " != " + actual);

    [Fact]
    public void M1_MenuCountsTheOpenFadesInSoundsAndPlayLoadsTheGame()
    {
        Play.Scene(0);
        // After 3 s the fade-ins are done: the sea's AudioSource is expected at about 0.15 and the
        // menu song above zero.
        Play.Do("wait 3");
        // On a fresh start AppOpens is 1; the second M1 test sees 2 after reloading the menu.
        Assert.Equal(1, PlayerPrefs.GetInt("AppOpens"));
        Assert.InRange(Play.Get<AudioSource>("ocean_mesh_plane").volume, 0.14f, 0.16f);
        Assert.True(Play.Get<AudioSource>("MenuSong").volume > 0);
        // Play.Do returns an empty string when every step succeeds; a missing button gives a
        // message such as "no button Share", as M3 shows.
        Assert.Equal("", Play.Do("click Play", "wait 0.1"));
        Assert.Equal("Game", SceneName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void M1_CreditsSlidesUpAndBackMusicWaitsAndSettingsReplaysTheTutorial()
    {
        // tut 1 marks the tutorial as done, so Settings can be seen resetting it to 0.
        Play.Scene(0, tut: 1);
        var holder = GameObject.Find("MainMenuHolder");
        var music = Play.Get<AudioSource>("MenuSong");
        // CreditsBack pressed on the main menu logs nothing and leaves the holder at 0. The music
        // is still silent at 1.9 s and audible by 2.1 s.
        Assert.Equal("", Play.Printed(() => Play.Do("click CreditsBack", "wait 1.9")));
        Assert.Equal(0, Y(holder));
        Assert.Equal(0, music.volume);
        Play.Do("wait 0.2");
        Assert.True(music.volume > 0);
        Play.Do("click Credits", "wait 0.3");
        // Credits slides the holder up to y 2100 within 0.3 s. A second press logs CreditsBack and
        // brings the holder back to 0.
        Assert.Equal(2100, Y(holder), 0);
        Assert.Contains("CreditsBack", Play.Printed(() => Play.Do("click Credits", "wait 0.3")));
        Assert.Equal(0, Y(holder), 0);

        // Settings sets tut to 0 and loads Game, where the tutorial ram appears again.
        Play.Do("click Settings", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("tut"));
        Assert.Equal("Game", SceneName);
        Assert.NotNull(GameObject.Find("EnemyRamTutorial"));
        // Reloading the menu scene counts another open, giving 2.
        Host.LoadScene(0);
        Host.Frame();
        Assert.Equal(2, PlayerPrefs.GetInt("AppOpens"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void M2_RateOpensTheStorePage()
    {
        Play.Scene(0);
        // The host logs OpenURL calls, so only the prefix of the store page address is checked.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", Play.Printed(() => Play.Do("click Rate")));
    }

    [Fact]
    public void M3_ShareOnTheRetryScreenCarriesThePointsAndTheScreenshot()
    {
        Play.Scene(1);
        // Before the ship sinks there is no retry screen, so Share cannot be clicked.
        Assert.Contains("no button Share", Play.Do("wait 0.1", "click Share"));
        Play.Get<PointSystem>("Managers").AddPoints(40);
        // The Z key sinks the ship, and the 2 s wait lets the retry screen come up with 40 points.
        Play.Do("key Z 0.1", "wait 2");
        var sound = Play.Get<AudioSource>("ButtonSound");
        // The button sound is silent before the press, so the later isPlaying check shows that
        // Share played it.
        Assert.False(sound.isPlaying);
        string shared = Play.Printed(() => Play.Do("click Share"));
        // The message opens the "Share: " line and appears again after a newline.
        Assert.StartsWith("Share: Ahoy! I looted 40 gold", shared);
        Assert.Contains("\nAhoy! I looted 40 gold", shared);
        string file = Path.Combine(Application.persistentDataPath, "screen.jpg");
        // The attachment is screen.jpg in persistentDataPath, the same file R4 checks.
        Assert.Contains("file: " + file, shared);
        Assert.True(sound.isPlaying);
        // A second press shares the file once.
        Assert.Single(Play.Printed(() => Play.Do("click Share")).Split("file: "), s => s.StartsWith(file));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void T1_TutorialRamHoldsTheWavesAndOnceSunkTutIsDoneAfterOneAndAHalfSeconds()
    {
        // tut 0 runs the tutorial. The wait, the mouse position and the W key act as the player's
        // first moves, and waves stay off meanwhile.
        Play.Scene(1, tut: 0);
        var waves = Play.Get<WaveManager>("Managers");
        Play.Do("wait 3", "mouse 540 1200", "key W 0.1");
        Assert.False(waves.enabled);
        // At the default 1/60 s step, 300 frames give the ram up to 5 s to sink.
        for (int i = 0; i < 300 && GameObject.Find("EnemyRamTutorial") != null; i++) Host.Frame();
        Assert.Null(GameObject.Find("EnemyRamTutorial"));
        // The switch falls between 1.45 s and 1.55 s after the ram is gone: at that moment tut
        // becomes 1 and the waves are enabled.
        Play.Do("wait 1.45");
        Assert.Equal(0, PlayerPrefs.GetInt("tut"));
        Assert.False(waves.enabled);
        Play.Do("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("tut"));
        Assert.True(waves.enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void T1_TutOneRemovesTheTutorialAtOnceAndTutTwoRunsItAgain()
    {
        // With tut 1, a single frame removes all four tutorial objects and the waves run.
        Play.Scene(1, tut: 1);
        Host.Frame();
        foreach (var name in new[] { "EnemyRamTutorial", "Tutorial", "TapHand", "SwipeHand" }) Assert.Null(GameObject.Find(name));
        Assert.True(Play.Get<WaveManager>("Managers").enabled);

        // tut 2 replays the tutorial: after 2 s tut is back to 0, the ram is present and the waves
        // are off.
        Play.Scene(1, tut: 2);
        Play.Do("wait 2");
        Assert.Equal(0, PlayerPrefs.GetInt("tut"));
        Assert.NotNull(GameObject.Find("EnemyRamTutorial"));
        Assert.False(Play.Get<WaveManager>("Managers").enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void T2_TapHandStaysBesideTheRamAndTheSwipeHandSlidesTwiceThenGoes()
    {
        Play.Scene(1, tut: 0);
        var hand = GameObject.Find("SwipeHand");
        var image = hand.GetComponent<Image>();
        int shows = 0;
        bool shown = false;
        float reach = 0;
        // 420 frames at 1/60 s cover 7 s of the tutorial.
        for (int i = 0; i < 420; i++)
        {
            Host.Frame();
            var ram = GameObject.Find("EnemyRamTutorial");
            // While the ram exists, the tap hand sits at the ram's position plus (2, 1, 0) on
            // every frame.
            if (ram != null) Near(ram.transform.position + new Vector3(2, 1, 0), GameObject.Find("TapHand").transform.position);
            // shows counts only the frames where the image turns on, so two separate appearances
            // give 2.
            if (image.enabled && !shown) shows++;
            shown = image.enabled;
            // The trail on the hand's first child renders exactly while the hand is shown.
            Assert.Equal(shown, hand.transform.GetChild(0).GetComponent<TrailRenderer>().enabled);
            // reach is the largest z the shown hand gets ahead of the camera, expected between 13
            // and 15.
            if (shown) reach = System.Math.Max(reach, hand.transform.position.z - Camera.main.transform.position.z);
        }
        Assert.Equal(2, shows);
        Assert.False(shown);
        Assert.InRange(reach, 13, 15);
        // After the swipe phase, the TutorialSteeringWheel component has been removed from
        // Tutorial.
        Assert.Null(GameObject.Find("Tutorial").GetComponent<TutorialSteeringWheel>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void I1_HighTouchShootsLowTouchSteersEachProjectedOntoTheSea()
    {
        Play.Scene(1);
        var input = Play.Get<InputManager>("Managers");
        // The touch at mid-screen height becomes the shooting finger and the one at y 100 the
        // steering finger, taking ids 0 and 1.
        Host.SetTouches(T(0, TouchPhase.Began, 540, 960), T(1, TouchPhase.Began, 540, 100));
        Host.Frame();
        Assert.Equal(0, input.shootTouchID);
        Assert.Equal(1, input.moveTouchID);
        // The screen's centre is where the camera looks: the ship.
        Near(GameObject.Find("Player").transform.position, input.shootPositions[0], 0.05f);
        // Moves at y 1000, 1050 and 1100 add three samples to each list, which with the Began
        // sample gives four.
        for (int y = 1000; y <= 1100; y += 50)
        {
            Host.SetTouches(T(0, TouchPhase.Moved, 540, y), T(1, TouchPhase.Moved, 600, 100));
            Host.Frame();
        }
        Assert.Equal(4, input.shootPositions.Count);
        Assert.Equal(4, input.movePositions.Count);
        // The shooting samples differ only along screen y, which maps to world forward. Reading
        // the direction also empties the list.
        Near(Vector3.forward, input.ShootDirection());
        Assert.Empty(input.shootPositions);
        Host.SetTouches(T(0, TouchPhase.Ended, 540, 1100), T(1, TouchPhase.Ended, 600, 100));
        Host.Frame();
        // Once both fingers end, the ids hold 2, the value they also show when no finger is
        // assigned, and the move samples are cleared.
        Assert.Equal(2, input.shootTouchID);
        Assert.Equal(2, input.moveTouchID);
        Assert.Empty(input.movePositions);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void I1_ZoneEndsAtOneFifthASecondLowFingerCannotTakeOver()
    {
        Sail();
        var input = Play.Get<InputManager>("Managers");
        // 384 is one fifth of 1920, the top of the steering zone, so this finger steers and no
        // finger shoots.
        Host.SetTouches(T(0, TouchPhase.Began, 540, 384));
        Host.Frame();
        Assert.Equal(2, input.shootTouchID);
        Assert.Equal(0, input.moveTouchID);
        // A second low finger does not replace finger 0. Finger 0's Moved touch adds the second
        // move sample.
        Host.SetTouches(T(0, TouchPhase.Moved, 540, 384), T(1, TouchPhase.Began, 700, 300));
        Host.Frame();
        Assert.Equal(0, input.moveTouchID);
        Assert.Equal(2, input.movePositions.Count);
        Host.SetTouches(T(0, TouchPhase.Ended, 540, 384), T(1, TouchPhase.Ended, 700, 300));
        Host.Frame();
        // At y 385, just above the zone, a new finger becomes the shooter.
        Host.SetTouches(T(1, TouchPhase.Began, 540, 385));
        Host.Frame();
        Assert.Equal(1, input.shootTouchID);
        Assert.Equal(2, input.moveTouchID);
        // One sample gives no direction, and uses it up.
        Assert.Equal(Vector3.zero, input.ShootDirection());
        Assert.Empty(input.shootPositions);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void S1_SteeringDragTurnsTheWheelAndTheShipFollows()
    {
        Sail();
        // This scripted drag must push the wheel more than 15 degrees (WheelAngle below -15) and
        // yaw the holder positive; a second later the ship's heading follows.
        Play.Do("wait 0.5", "drag 0 540 100 900 100 0.5");
        Assert.True(WheelAngle < -15);
        Assert.True(HolderYaw > 0);
        Play.Do("wait 1");
        Assert.True(Heading > 2);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void S1_KeysClampAt280TouchAt250DeadZoneClicksAndEasingBack()
    {
        Sail();
        var click = Play.Get<AudioSource>("SteeringWheel");
        // Holding D turns the wheel 9 degrees in the first frame. The holder yaw lags a frame: 0,
        // then 0.9.
        Host.HoldKey(KeyCode.D, true);
        Host.Frame();
        Assert.Equal(-9, WheelAngle, 3);
        Assert.Equal(0, HolderYaw, 3);
        Host.Frame();
        Assert.Equal(0.9f, HolderYaw, 3);
        Host.Frame();
        Host.Frame();
        // The click sound is still silent after the fourth frame and starts on the fifth.
        Assert.False(click.isPlaying);
        Host.Frame();
        Assert.True(click.isPlaying);
        Play.Do("wait 1");
        // The key limit of 280 reads as 80, because DeltaAngle wraps -280 to +80.
        Assert.Equal(80, WheelAngle, 2);   // -280
        Host.HoldKey(KeyCode.D, false);
        Host.Frame();
        // On release the wheel drops at once to the touch limit of 250, which reads as 110.
        Assert.Equal(110, WheelAngle, 2);  // -250
        float yaw = 0;
        // Eased back below 15, the wheel's turn no longer counts.
        for (int i = 0; i < 300 && (WheelAngle + 360) % 360 < 345; i++) { yaw = HolderYaw; Host.Frame(); }
        // yaw is the last holder yaw taken while the offset was still above 15. It was over 0.3,
        // and once inside 15 the yaw is exactly 0.
        Assert.True(yaw > 0.3f);
        Assert.Equal(0, HolderYaw);

        // Even a long, fast drag cannot pass the touch limit: the angle stays at 110.
        Play.Do("drag 0 0 100 3000 100 0.2");
        Assert.Equal(110, WheelAngle, 2);
        Play.Do("wait 3");
        // A short drag keeps turning the wheel after the finger lifts.
        Play.Do("drag 0 540 100 340 100 0.1");
        // released is the angle when the short drag ends; 0.1 s later the wheel has turned more
        // than 5 degrees further.
        float released = WheelAngle;
        Play.Do("wait 0.1");
        Assert.True(WheelAngle > released + 5);
        Assert.Empty(Host.Errors);
    }

    static GameObject SlipStreamLane()
    {
        // A 4 by 2 by 10 trigger box carrying SlipStream that the sailing ship reaches in S2.
        var lane = Scenes.Obj("SlipStream", null, -6, 0, 20);
        var box = lane.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 2, 10);
        lane.AddComponent<SlipStream>();
        return lane;
    }

    [Fact]
    public void S2_ShipSpeedsUpToMaxSpeedPlusThreeInASlipstream()
    {
        Sail();
        SlipStreamLane();
        var ship = Play.Get<PlayerMovement>("Player");
        Play.Do("wait 2");
        // At 2 s the ship runs at its normal 3.3 to 3.5. By 4.5 s it is in the lane with a boost
        // of 3 and speed above 4, and by 7 s the boost is back to 0.
        Assert.InRange(ship.curSpeed, 3.3f, 3.5f);
        Play.Do("wait 2.5");
        Assert.Equal(3, ship.slipBoost);
        Assert.True(ship.curSpeed > 4);
        Play.Do("wait 2.5");
        Assert.Equal(0, ship.slipBoost);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void S2_ShipTurnsEachWaySettlesOnCourseAndTiltsIntoTheTurn()
    {
        Sail();
        var visual = GameObject.Find("Visual").transform;
        // 0.3 s of A turns the ship left and rolls Visual to a positive z.
        Play.Do("key A 0.3");
        Assert.True(Heading < -1);
        Assert.True(Mathf.DeltaAngle(0, visual.localRotation.eulerAngles.z) > 1);
        Play.Do("wait 4");
        float settled = Heading;
        Play.Do("wait 1");
        // The heading counts as settled when it matches to one decimal place a second later; it
        // must lie beyond -5.
        Assert.Equal(settled, Heading, 1);
        Assert.True(settled < -5);
        Play.Do("key D 1");
        Assert.True(Mathf.DeltaAngle(0, visual.localRotation.eulerAngles.z) < -1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void S3_CameraKeepsItsOffsetAndShakesTheSeaFollowsAndThePhoneIsPortrait()
    {
        // Other values are set first, so the checks show that the menu scene itself sets Portrait
        // and NeverSleep.
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Play.Scene(0);
        Host.Frame();
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        Sail();
        var cam = Camera.main.transform;
        var player = GameObject.Find("Player").transform;
        var offset = cam.position - player.position;
        Play.Do("wait 2");
        Near(offset, cam.position - player.position);
        // The sea plane follows the ship to within 0.2.
        Near(player.position, GameObject.Find("ocean_mesh_plane").transform.position, 0.2f);
        // A 0.2 s shake moves the camera off its offset for a frame; 0.3 s later it is exactly
        // back on the follow offset.
        Camera.main.GetComponent<CameraShake>().shakeDuration = 0.2f;
        Host.Frame();
        Assert.True(Vector3.Distance(offset, cam.position - player.position) > 0.01f);
        Play.Do("wait 0.3");
        Near(offset, cam.position - player.position);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void S3_ClampedFollowStopsAtItsBoundsTheUnclampedOneAndTheSpriteFollow()
    {
        Sail();
        var cam = Camera.main.transform;
        var player = GameObject.Find("Player").transform;
        Host.Frame();
        var offset = cam.position - player.position;
        player.position = new Vector3(40, 0, 50);
        Host.Frame();
        // The player at (40, 0, 50) moves the followed point only to (12, 0, 27), and at (-40, 0,
        // -50) only to (-20, 0, -27). The clamp keeps x within -20..12 and z within -27..27.
        Near(new Vector3(12, 0, 27) + offset, cam.position, 0.01f);
        player.position = new Vector3(-40, 0, -50);
        Host.Frame();
        Near(new Vector3(-20, 0, -27) + offset, cam.position, 0.01f);

        Play.Scene("Follow", () =>
        {
            new GameObject("Player").tag = "Player";
            // With the player at the origin, the camera starts 10 up and 10 back, and after 0.1 s
            // that offset is kept unclamped at (100, 10, -110).
            var camera = Scenes.Obj("Main Camera", null, 0, 10, -10);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraFollowNoClamp>();
            Scenes.Obj("Sprite", null, 3, 0, 5).AddComponent<BillboardSprite>();
        });
        Host.Frame();
        GameObject.Find("Player").transform.position = new Vector3(100, 0, -100);
        Play.Do("wait 0.1");
        Near(new Vector3(100, 10, -110), Camera.main.transform.position);
        var sprite = GameObject.Find("Sprite").transform;
        // BillboardSprite turns the sprite so that its forward points at the camera.
        Near((Camera.main.transform.position - sprite.position).normalized, sprite.forward);
        Assert.Empty(Host.Errors);
    }
}
