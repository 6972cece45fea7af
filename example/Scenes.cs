// The engine's part: the build's two scenes, built in code from the game's scripts, with blank
// placeholders for the art. Prefabs are inactive templates handed to the fields that hold them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Tile, Ship and BuildGame put terrain, enemies and the player on these layers, and Sailor and
    /// Gun turn them into one-bit masks.
    /// </summary>
    public const int PlayerLayer = 8, TerrainLayer = 9, EnemyLayer = 10;

    /// <summary>The UI buttons of the loaded scene, by name, with the call that each is wired to.</summary>
    public static readonly Dictionary<string, KeyValuePair<GameObject, Action>> Buttons = new Dictionary<string, KeyValuePair<GameObject, Action>>();

    public static void Register()
    {
        // Index 0 is the scene Program.Main loads first; the builders are passed as delegates and
        // are not called here.
        Host.RegisterScene(0, "Main Menu", BuildMenu);
        Host.RegisterScene(1, "Game", BuildGame);
    }

    // ---- placeholders ----
    static readonly Shader shader = Shader.Find("Standard");

    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            // Assigning a parent keeps the world pose in Unity, so rotation and scale are reset
            // afterwards to make the child take the parent's own.
            go.transform.parent = parent.transform;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        // Set after parenting, so x, y and z are offsets from the parent, or world coordinates
        // without one; Obj("Sail", visual, 0, 1) stands 1 above its Visual.
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Art(GameObject go)
    {
        // Each call makes a new Material, so no two placeholders share one, and changing one
        // object's material leaves the others as they are.
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(shader);
        return go;
    }

    static GameObject Ui(string name, GameObject parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<RectTransform>();
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static GameObject Button(string name, GameObject parent, Action onClick)
    {
        var go = Ui(name, parent);
        // Indexer assignment: a later button of the same name replaces the earlier entry. Rate and
        // Share use this to swap their null action for one on their own component.
        Buttons[name] = new KeyValuePair<GameObject, Action>(go, onClick);
        return go;
    }

    static AudioSource Sound(GameObject go, float volume = 1)
    {
        var a = go.AddComponent<AudioSource>();
        a.volume = volume;
        return a;
    }

    static GameObject Effect(string name, float delay)
    {
        var go = Art(Obj(name));
        // Every effect template carries a DestroyEffect with its own delay, from 1 for Splash to 5
        // for SmokeTrail.
        go.AddComponent<DestroyEffect>().delay = delay;
        return Host.Prefab(go);
    }

    static T Trigger<T>(GameObject go) where T : Collider
    {
        var c = go.AddComponent<T>();
        c.isTrigger = true;
        return c;
    }

    static BoxCollider Box(GameObject go, float x, float y, float z, float cy = 0)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        // cy moves only the centre up: Ship's box, 1 high with cy 0.5, spans from its origin up to
        // 1 instead of from -0.5 to 0.5.
        box.center = new Vector3(0, cy, 0);
        return box;
    }

    static GameObject Camera(string name, float x, float y, float z)
    {
        var cam = Obj(name, null, x, y, z);
        // Camera.main returns the first active object with this tag and an enabled Camera, so the
        // tag is what lets callers of Camera.main, such as UIIndicatorManager, find it.
        cam.tag = "MainCamera";
        cam.AddComponent<UnityEngine.Camera>();
        return cam;
    }

    // ---- scene 0 ----
    static void BuildMenu()
    {
        // Buttons is static and outlives a scene, so it is emptied first; otherwise entries of the
        // scene left behind would still be listed.
        Buttons.Clear();
        var cam = Camera("Main Camera", 0, 10, -10);
        cam.AddComponent<CameraLock>();
        cam.AddComponent<CursorManager>();

        var managerObject = Obj("MainMenuManager");
        var manager = managerObject.AddComponent<MainMenuManager>();
        Sound(managerObject);
        Sound(Obj("ocean_mesh_plane"), 0);
        Sound(Obj("MenuSong"), 0);

        var holder = Ui("MainMenuHolder", Obj("Canvas"));
        Button("Play", holder, manager.PlayButton);
        Button("Settings", holder, manager.SettingsButton);
        Button("Credits", holder, manager.CreditsButton);
        Button("CreditsBack", holder, manager.CreditsBackButton);
        // A RateButton exists only once its object does, so the entry is made first with a null
        // action and then overwritten under the same name with the component's Rate.
        var rate = Button("Rate", holder, null).AddComponent<RateButton>();
        Buttons["Rate"] = new KeyValuePair<GameObject, Action>(rate.gameObject, rate.Rate);
    }

    // ---- scene 1: prefabs ----
    public class Prefabs
    {
        public GameObject splash, effectShoot, effectPoof, effectPoof2, effectWood, explode, smoke, smokeTrail, ripple;
        public GameObject cannonball, bombExplode, spawnChecker, dropChecker, treasure, hook, barrel;
        public GameObject[] pickups, enemies;
        /// <summary>
        /// Made once per Prefabs and handed to every enemy and to the player, so they all hold the
        /// same material.
        /// </summary>
        public Material damageMat = new Material(Shader.Find("Damage"));
        public Sprite icon = new Sprite();
    }

    static Prefabs MakePrefabs()
    {
        // The order counts: the effect templates and bombExplode are made first because the
        // cannonball, barrel and ships copy references to them into their own fields.
        var p = new Prefabs();
        p.splash = Effect("Splash", 1);
        p.effectShoot = Effect("EffectShoot", 1);
        p.effectPoof = Effect("EffectPoof", 1);
        p.effectPoof2 = Effect("EffectPoof2", 2);
        p.effectWood = Effect("EffectWood", 2);
        p.explode = Effect("Explode", 2);
        p.smoke = Effect("Smoke", 3);
        p.smokeTrail = Effect("SmokeTrail", 5);
        p.ripple = Effect("Ripple", 3);

        var blast = Obj("BombExplode");
        Trigger<SphereCollider>(blast).radius = 2;
        blast.AddComponent<BombExplode>();
        // A trigger sphere of radius 2 with no Art, so the blast has no renderer.
        p.bombExplode = Host.Prefab(blast);

        var ball = Art(Obj("cannonball"));
        ball.tag = "Cannonball";
        // Not a trigger: shields, terrain and other balls reach it as collisions, enemies and the
        // player (triggers) as trigger contacts.
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<TrailRenderer>();
        var boom = ball.AddComponent<BOOM>();
        boom.splash = p.splash;
        boom.effectShoot = p.effectShoot;
        boom.effectPoof = p.effectPoof;
        boom.bombExplode = p.bombExplode;
        boom.ballTex = new Texture();
        boom.bombTex = new Texture();
        p.cannonball = Host.Prefab(ball);

        var checker = Obj("SpawnChecker");
        Trigger<SphereCollider>(checker).radius = 2;
        checker.AddComponent<SpawnChecker>().m_targetIconOnScreen = p.icon;
        p.spawnChecker = Host.Prefab(checker);

        var dropChecker = Obj("DropChecker");
        Trigger<SphereCollider>(dropChecker).radius = 2;
        dropChecker.AddComponent<DropChecker>().spawnRadius = 40;
        p.dropChecker = Host.Prefab(dropChecker);

        p.treasure = Pickup("Treasure");
        // Added to the template that Pickup has already returned; of the five pickup templates,
        // only Treasure gets a TreasureController.
        p.treasure.AddComponent<TreasureController>();
        p.pickups = new[] { Pickup("FlamePickup"), Pickup("RamPickup"), Pickup("HealthPickup"), Pickup("BarrelPickup") };

        var hook = Obj("Hook");
        hook.AddComponent<PickupHookMove>();
        hook.AddComponent<LineRenderer>();
        p.hook = Host.Prefab(hook);

        var barrel = Art(Obj("Barrel"));
        Trigger<SphereCollider>(barrel).radius = 0.5f;
        var b = barrel.AddComponent<Barrel>();
        b.effectPoof = p.effectPoof;
        b.effectPoof2 = p.effectPoof2;
        p.barrel = Host.Prefab(barrel);

        // Eight types, handed to WaveManager as typesOfEnemies; health ranges from 1 to 3 and
        // points from 10 to 30, with the Tower fifth. Each lambda adds its type's behaviour once
        // Ship has built the common body.
        p.enemies = new[]
        {
            Host.Prefab(Ship(p, "Sloop", 1, 10, Sailor)),
            Host.Prefab(Ship(p, "Rammer", 1, 10, e => e.AddComponent<EnemyRamAI>())),
            Host.Prefab(Ship(p, "Chaser", 2, 15, e => e.AddComponent<Follow>())),
            Host.Prefab(Ship(p, "Gunboat", 2, 20, e => { Gun(e); e.AddComponent<Follow>(); e.AddComponent<EnemyShootAI>(); })),
            Host.Prefab(Tower(p)),
            Host.Prefab(Ship(p, "Patroller", 2, 20, e => { Gun(e); e.AddComponent<EnemyShootPatrol>(); })),
            Host.Prefab(Ship(p, "Frigate", 3, 25, Sailor)),
            Host.Prefab(Ship(p, "Warship", 3, 30, e => { Gun(e); e.AddComponent<Follow>(); e.AddComponent<EnemyShootAI>(); })),
        };
        return p;
    }

    static GameObject Pickup(string tag)
    {
        var go = Obj(tag);
        // The name is also the tag, and the model sits two levels down, under Animation.
        go.tag = tag;
        var anim = Obj("Animation", go);
        anim.AddComponent<Animator>();
        Art(Obj("Model", anim));
        return Host.Prefab(go);
    }

    /// <summary>An enemy: a trigger box, a disabled agent, EnemyDeath, and its AI.</summary>
    public static GameObject Ship(Prefabs p, string name, float health, int points, Action<GameObject> ai)
    {
        var e = Obj(name);
        e.tag = "Enemy";
        e.layer = EnemyLayer;
        // Its 2.4 length reaches 1.2 fore and aft, which Gun's muzzle is placed to clear.
        Box(e, 1.2f, 1, 2.4f, 0.5f).isTrigger = true;
        e.AddComponent<NavMeshAgent>().enabled = false;
        var visual = Art(Obj("Visual", e));
        Art(Obj("Hull", visual));
        Art(Obj("Sail", visual, 0, 1));
        var death = e.AddComponent<EnemyDeath>();
        death.health = health;
        death.shipPoints = points;
        // mesh is Visual, the parent of Hull and Sail, not a single model.
        death.mesh = visual;
        death.explode = p.explode;
        death.smoke = p.smoke;
        death.smokeTrail = p.smokeTrail;
        death.effectWood = p.effectWood;
        death.damageMat = p.damageMat;
        death.explodeSound = new AudioClip();
        // ai runs last, so it sees the finished ship: Tower resizes the BoxCollider added above,
        // and Gun parents its turret under the ship.
        ai(e);
        return e;
    }

    static void Sailor(GameObject e)
    {
        var ai = e.AddComponent<EnemyAI>();
        // One-bit masks: terrain is 1 << 9 = 512 and enemies 1 << 10 = 1024.
        ai.rayMask = 1 << TerrainLayer;
        ai.enemyMask = 1 << EnemyLayer;
    }

    // The muzzle stands clear of the ship's own box, so its balls don't hit it.
    static void Gun(GameObject e)
    {
        var shoot = e.AddComponent<EnemyShoot>();
        var omni = Obj("OmniCannon", e, 0, 1.5f);
        // The ship's box reaches 1.2 forward and 1 up, so a muzzle 2 ahead of a turret 1.5 up
        // stands 0.8 in front of the box and 0.5 above it.
        Obj("Muzzle", omni, 0, 0, 2);
        shoot.oCannon = omni.transform;
        shoot.cannonCool = 2;
        // 1 << 8 = 256, the player's layer.
        shoot.playerMask = 1 << PlayerLayer;
    }

    static GameObject Tower(Prefabs p)
    {
        // Built through Ship, so it has the same trigger box, disabled agent and EnemyDeath, with
        // health 3 and 30 points.
        return Ship(p, "Tower", 3, 30, e =>
        {
            var tower = e.AddComponent<TowerAI>();
            tower.rippleMarker = Obj("RippleMarker", e);
            tower.ripple = p.ripple;
            tower.spawnChecker = p.spawnChecker;
            tower.emergeTime = 1;
            tower.rotationSpeed = 2;
            // Risen, it stands 2 below the water, so its body and flame reach up to the ships.
            var body = e.GetComponent<BoxCollider>();
            body.size = new Vector3(1.2f, 4, 1.2f);
            body.center = new Vector3(0, 2, 0);
            // 3 up and 2 forward, on a body that now reaches up to 4.
            tower.flamethrower = Obj("Flamethrower", e, 0, 3, 2);
            Flame(tower.flamethrower);
        });
    }

    static void Flame(GameObject parent)
    {
        var flame = Obj("Flame", parent, 0, 0, 1.5f);
        // With the 1.5 forward offset and a length of 3, the box runs from the parent's origin to
        // 3 ahead of it, centred at the parent's height.
        Box(flame, 1.5f, 1, 3).isTrigger = true;
        flame.AddComponent<FlameDamage>();
        // The particles share the box's offset but are a sibling of Flame, not its child.
        Obj("FlameParticles", parent, 0, 0, 1.5f).AddComponent<ParticleSystem>();
    }

    // ---- scene 1 ----
    public static void BuildGame()
    {
        Buttons.Clear();
        // Each call makes new templates, so none are shared with an earlier load of this scene.
        var p = MakePrefabs();

        // The ship starts in a lane that the first map leaves clear.
        var player = Obj("Player", null, -6);
        player.tag = "Player";
        player.layer = PlayerLayer;

        // Starts 22 above and 14 behind, at the player's x of -6; LookAt then turns it down onto
        // the player.
        var cam = Camera("Main Camera", -6, 22, -14);
        cam.transform.LookAt(player.transform);
        cam.AddComponent<CameraShake>();
        // CameraShake sets the camera's local position every Update, so CameraFollow moves a rig
        // that holds it: otherwise the follow would undo the shake, and the camera would stand at
        // its start during Update, where touches and the mouse are projected.
        var rig = Obj("CameraRig");
        rig.AddComponent<CameraFollow>();
        // The rig is still at the origin here, so the camera's local position under it equals its
        // start, (-6, 22, -14).
        cam.transform.parent = rig.transform;

        // 2 high with cy 1, so the box reaches from the player's origin up to 2, and 1.5 fore and
        // aft.
        Box(player, 1.5f, 2, 3, 1).isTrigger = true;
        Sound(player);
        var holder = Obj("Holder", player);
        var visual = Art(Obj("Visual", holder));
        Art(Obj("Hull", visual));
        Art(Obj("Mast", visual, 0, 1));
        Art(Obj("Sail", visual, 0, 2));

        var movement = player.AddComponent<PlayerMovement>();
        movement.turnSpeed = 1.5f;
        // Slow enough that a drop, trailing the ship by speed / 1.9, comes within 2 and settles.
        movement.maxSpeed = 3.5f;
        // Goes from 12 at -1.5 to -12 at 1.5 and passes 0 at 0, so the output has the opposite
        // sign of the input.
        movement.tiltCurve = new AnimationCurve(new Keyframe(-1.5f, 12), new Keyframe(1.5f, -12));

        // One "C1", two "C2" and three "C3" muzzles side by side: Cannoneer switches on the C2s and
        // Cannoneer II the C3s.
        var omni = Obj("OmniCannon", player, 0, 1);
        string[] muzzles = { "C1", "C2", "C2", "C3", "C3", "C3" };
        float[] sides = { 0, -0.25f, 0.25f, -0.4f, 0, 0.4f };
        for (int i = 0; i < muzzles.Length; i++)
        {
            var m = Obj(muzzles[i], omni, sides[i], 0, 0.8f);
            Obj("CannonEffect", m).AddComponent<CannonEffectController>();
            // Only index 0, the single C1 on the centre line, starts active; the C2s at ±0.25 and
            // the C3s at -0.4, 0 and 0.4 start off.
            m.SetActive(i == 0);
        }
        var fire = player.AddComponent<FIRE2>();
        fire.oCannon = omni.transform;
        fire.ballSize = 0.5f;
        fire.cannonCool = 1;
        fire.cannonBuffer = 0.3f;
        fire.gravity = 0.3f;

        foreach (var shield in new[] { "FrontShield", "RightShield", "LeftShield" })
        {
            // FrontShield sits 2 ahead, RightShield at x 1.5 and LeftShield at x -1.5, all of them
            // 1 up.
            var s = Art(Obj(shield, player, shield == "FrontShield" ? 0 : shield == "RightShield" ? 1.5f : -1.5f, 1, shield == "FrontShield" ? 2 : 0));
            s.tag = "Shield";
            // The front box is 2 wide and 0.4 deep, and each side box is 0.4 wide and 3 long; with
            // collider and renderer both disabled, every shield starts unseen and takes no hits.
            Box(s, shield == "FrontShield" ? 2 : 0.4f, 1.5f, shield == "FrontShield" ? 0.4f : 3).enabled = false;
            s.GetComponent<MeshRenderer>().enabled = false;
            s.AddComponent<ShieldController>().playerShield = true;
        }

        var wayPoint = Obj("WayPoint", Obj("WayPointHolder", player), 0, 0, 8);
        wayPoint.tag = "WayPoint";
        Obj("PickupHookSpawn", player, 0, 2);

        var ramParts = Obj("Ram", player, 0, 0.5f, 2);
        var ramPart = Art(Obj("RamSpike", ramParts));
        Box(ramPart, 1, 1, 1).isTrigger = true;
        ramPart.AddComponent<ParticleSystem>();
        ramPart.transform.localScale = Vector3.zero;
        player.AddComponent<Ram>().ram = ramParts.transform;

        var barrels = player.AddComponent<RumBarrel>();
        // 2.5 behind the origin, which is 1 behind the end of the player's 3-long box.
        barrels.barrelSpawn = Obj("BarrelSpawn", player, 0, 0.5f, -2.5f);
        barrels.barrel = p.barrel;

        // Flame's 1.5 offset puts the flame box from 2.5 to 5.5 ahead of the player, past the
        // player's box, which ends at 1.5.
        var flames = Obj("Flames", player, 0, 1, 2.5f);
        Flame(flames);
        player.AddComponent<Flamethrower>().flameWeapon = flames.transform;

        var pickup = player.AddComponent<TreasurePickup>();
        pickup.grabRange = 15;
        pickup.hook = p.hook;

        var damageSmoke = Obj("DamageSmoke", player, 0, 2);
        var damageSmokeTwo = Obj("DamageSmokeTwo", player, 0, 2);
        damageSmoke.SetActive(false);
        damageSmokeTwo.SetActive(false);

        // ---- managers ----
        var managers = Obj("Managers");
        managers.AddComponent<InputManager>();
        var drops = managers.AddComponent<DropManager>();
        drops.drops = p.pickups;
        drops.treasure = p.treasure;
        drops.dropChecker = p.dropChecker;
        drops.dropRate = 25;
        managers.AddComponent<PointSystem>();
        Sound(managers);
        var waves = managers.AddComponent<WaveManager>();
        waves.enabled = false;
        waves.typesOfEnemies = p.enemies;
        waves.spawnChecker = p.spawnChecker;
        waves.spawnRadius = 25;
        var tutorial = managers.AddComponent<TutorialManager>();
        tutorial.waveManager = waves;
        managers.AddComponent<TimeTracker>();
        managers.AddComponent<ObjectPooler>().pooledObject = p.cannonball;

        var wheel = Obj("SteeringWheel");
        wheel.AddComponent<SteeringWheelController>();
        Sound(wheel);

        // ---- UI ----
        var canvas = Ui("Canvas", null);
        var uiHolder = Ui("UIHolder", canvas);
        Label("WaveNum", uiHolder, "0");
        Label("PointDisplay", uiHolder, "0");
        Label("SunkDisplay", uiHolder, "0");
        var health = Ui("Health Circle", uiHolder);
        health.AddComponent<HealthBarController>();
        // i % 6 + 1 restarts the numbering, so i from 0 to 5 makes MaxLife1 to MaxLife6, and i
        // from 6 to 11 makes Life1 to Life6.
        for (int i = 0; i < 12; i++) Ui((i < 6 ? "MaxLife" : "Life") + (i % 6 + 1), health).AddComponent<Image>();
        var indicator = Ui("CannonballIndicator", uiHolder);
        indicator.AddComponent<CannonballIndicator>();
        for (int i = 1; i <= 3; i++)
        {
            var slot = Ui("CannonballIndicator" + i, indicator);
            // Of CannonballIndicator1 to 3, only the first slot's image starts shown.
            slot.AddComponent<Image>().enabled = i == 1;
            Sound(slot);
        }
        Ui("BlackScreen", canvas).AddComponent<Image>().color = Color.clear;
        var white = Ui("WhiteScreen", canvas);
        white.AddComponent<Image>().color = Color.clear;
        Sound(white);
        Ui("TapIcon", canvas);
        Sound(Obj("Music"), 0);
        Sound(Obj("ButtonSound"));

        // ---- upgrade screen ----
        var screen = Ui("UpgradeScreen", canvas);
        var upgrades = screen.AddComponent<UpgradeManager>();
        Ui("UpgradePanel", screen).AddComponent<Image>().sprite = new Sprite();
        Label("Message", screen).gameObject.AddComponent<UpgradeMessage>();
        var crew = Ui("CrewPanel", screen);
        upgrades.upgradePanel = crew;
        upgrades.upgradeText = Label("CrewText", crew).gameObject;
        upgrades.goldPanel = new Sprite();
        Action[] picks = { upgrades.ButtonOne, upgrades.ButtonTwo, upgrades.ButtonThree, upgrades.ButtonFour, upgrades.ButtonFive };
        for (int i = 0; i < 5; i++)
        {
            // Registered as Upgrade1 to Upgrade5, each with the matching entry of picks.
            var button = Button("Upgrade" + (i + 1), screen, picks[i]);
            Label("Title", button);
            Label("Description", button);
            Ui("Cost", button);
            Ui("Star", button);
            // Initialize fills only the first three.
            button.SetActive(i < 3);
        }
        // Program.Click refuses any button whose object is not active in the hierarchy, so none of
        // the upgrade buttons can be clicked while the screen is off.
        screen.SetActive(false);
        waves.upgradeScreen = screen;

        // ---- retry menu, treasure UI and screenshot ----
        var death = player.AddComponent<PlayerDeath>();
        var retry = Obj("RetryMenu");
        Sound(retry);
        retry.AddComponent<UIRetryEnable>();
        Label("Score", retry).gameObject.AddComponent<UIRetryScreenScore>();
        Label("Highscore", retry);
        Button("Retry", retry, death.ReloadScene);
        var share = Button("Share", retry, null).AddComponent<NativeShareScript>();
        // The same two-step entry as Rate, here for NativeShareScript's Button.
        Buttons["Share"] = new KeyValuePair<GameObject, Action>(share.gameObject, share.Button);
        var rate = Button("Rate", retry, null).AddComponent<RateButton>();
        Buttons["Rate"] = new KeyValuePair<GameObject, Action>(rate.gameObject, rate.Rate);
        // UIRetryEnable grows it in from nothing.
        retry.transform.localScale = Vector3.zero;
        // Once inactive, Retry, Share and Rate are refused by Program.Click until the menu is
        // shown.
        retry.SetActive(false);
        var treasureUi = Obj("UITreasure");
        Obj("Chest", Obj("Holder", treasureUi));
        treasureUi.SetActive(false);

        var shots = Obj("Screenshotter").AddComponent<Screenshotter>();
        shots.screenUI = Ui("ScreenshotUI", canvas);
        Label("ScreenshotWaveNum", shots.screenUI);
        Label("ScreenshotPointDisplay", shots.screenUI);
        shots.screenUI.SetActive(false);
        // Same start as the main camera but not tagged MainCamera, so Camera.main never picks it.
        shots.screenCam = Obj("ScreenshotCamera", null, -6, 22, -14);
        // Draws into a 1080 by 1920 texture, taller than wide, rather than to the screen.
        shots.screenCam.AddComponent<UnityEngine.Camera>().targetTexture = new RenderTexture(1080, 1920, 24);
        shots.screenCam.AddComponent<PostProcessingBehaviour>();
        shots.screenCam.SetActive(false);
        shots.screenCap = Ui("ScreenCap", canvas);
        shots.screenCap.AddComponent<RawImage>();

        death.mesh = visual;
        death.holder = holder;
        death.damageEffect = damageSmoke;
        death.damageEffectTwo = damageSmokeTwo;
        death.explode = p.explode;
        death.smoke = p.smoke;
        death.smokeTrail = p.smokeTrail;
        death.damageMat = p.damageMat;
        death.explodeSound = new AudioClip();
        death.retryMenu = retry;
        death.UITreasure = treasureUi;
        death.SS = shots;

        // ---- tutorial ----
        var ram = Ship(p, "EnemyRamTutorial", 1, 0, e => e.AddComponent<EnemyRamAI>());
        // 45 ahead in the player's lane at x -6 and turned 180 degrees, so it faces back toward
        // the player's start.
        ram.transform.position = new Vector3(-6, 0, 45);
        ram.transform.rotation = Quaternion.Euler(0, 180, 0);
        // Only this ship has its agent switched on at build time; the wave templates keep theirs
        // off.
        ram.GetComponent<NavMeshAgent>().enabled = true;
        var hints = Obj("Tutorial");
        var tapHand = Art(Obj("TapHand"));
        hints.AddComponent<TutorialShoot>().tapHand = tapHand;
        var swipeHand = Ui("SwipeHand", canvas);
        swipeHand.transform.position = new Vector3(0, 8, -10);
        swipeHand.AddComponent<Image>().enabled = false;
        Obj("Trail", swipeHand).AddComponent<TrailRenderer>().enabled = false;
        hints.AddComponent<TutorialSteeringWheel>().swipeHand = swipeHand;
        tutorial.tut = hints;
        tutorial.tap1 = tapHand;
        tutorial.tap2 = swipeHand;

        // ---- world ----
        Obj("ocean_mesh_plane").AddComponent<OceanMover>();
        // The corners of a 60 by 60 square centred on the origin, each tagged AIWaypoint.
        foreach (var at in new[] { new Vector3(30, 0, 30), new Vector3(-30, 0, 30), new Vector3(30, 0, -30), new Vector3(-30, 0, -30) })
            Obj("AIWaypoint", null, at.x, at.y, at.z).tag = "AIWaypoint";
        var map = Obj("Map").AddComponent<NewMapGenerator>();
        // Three tile templates, Tile0 to Tile2, go into the generator's list.
        for (int i = 0; i < 3; i++) map.tiles.Add(Tile("Tile" + i));
    }

    public static GameObject Tile(string name)
    {
        var tile = Art(Obj(name));
        tile.tag = "Terrain";
        tile.layer = TerrainLayer;
        tile.AddComponent<MeshFilter>().mesh = new Mesh { vertexCount = 100 };
        // Solid, unlike the ship and player trigger boxes: 4 square and 2 high, centred on the
        // tile's origin.
        Box(tile, 4, 2, 4);
        var walls = Obj("Walls", tile);
        // Six empty children named 1 to 6 under Walls.
        for (int i = 1; i <= 6; i++) Obj(i.ToString(), walls);
        return Host.Prefab(tile);
    }
}
