/*
 * Drives the game scene, or GameController in its place, frame by frame through Play and Host, and
 * checks waves, the upgrade screen and the scripted waves against UI text, PlayerPrefs and which
 * components are enabled. Spawned does the shared checking: it steps frames, records each new
 * Enemy-tagged object once in a set the caller owns, and asserts its type range, navmesh agent,
 * indicator, distance and facing. Every test loads scene 1 with tut 1, so the map generator is off
 * and the random draws repeat from seed 1. One set is kept across a test's Spawned calls, so an
 * enemy still alive from an earlier window is never counted twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>W1 waves, W3 the upgrade screen, W4 scripted waves.</summary>
public class WaveTests
{
    // The example's typesOfEnemies, in order.
    static readonly string[] Types = { "Sloop", "Rammer", "Chaser", "Gunboat", "Tower", "Patroller", "Frigate", "Warship" };

    /// <summary>
    /// If no object has this name, Find gives null and the GetComponent call throws, so a missing
    /// label fails the test.
    /// </summary>
    static string Text(string name) { return Play.Get<Text>(name).text; }

    /// <summary>
    /// A missing button gives false rather than an exception; a found one counts as open only while
    /// it is active in the hierarchy.
    /// </summary>
    static bool Open(string button) { return GameObject.Find(button) != null && GameObject.Find(button).activeInHierarchy; }

    /// <summary>
    /// Plays the given seconds; each enemy that appears must be of a type in [min, max), on the
    /// ellipse of radius 25 around the player (half on z), facing it, navmesh on, with an indicator;
    /// sink sinks it once checked.
    /// </summary>
    static int Spawned(float seconds, int min, int max, HashSet<GameObject> seen, bool sink = false, int rare = -1)
    {
        var player = GameObject.Find("Player").transform;
        int count = 0;
        // The frame count assumes the 1/60 s frame time that Play.Fresh sets: 20 s gives 1200
        // frames, and 1.5 s gives 90.
        for (int f = 0; f < seconds * 60; f++)
        {
            Host.Frame();
            foreach (var e in GameObject.FindGameObjectsWithTag("Enemy"))
            {
                // Add returns false for an object checked before, in this call or an earlier one
                // that shared the set, so each enemy is counted and checked once.
                if (!seen.Add(e)) continue;
                count++;
                // The index follows the Types order once "(Clone)" is stripped from the instance
                // name, so "Sloop(Clone)" gives 0.
                int type = Array.IndexOf(Types, e.name.Replace("(Clone)", ""));
                // An enemy of the rare type is taken back off the count and skips the range check,
                // so wave 1's occasional Chaser (index 2) leaves its total at 5.
                if (type == rare) count--;
                else Assert.InRange(type, min, max - 1);
                Assert.True(e.GetComponent<NavMeshAgent>().enabled);
                Assert.NotNull(e.GetComponent<UIIndicatorManager>());
                // Health goes to 0 only after the enemy's components are checked; the object is
                // still present for the position checks below on this frame.
                if (sink) e.GetComponent<EnemyDeath>().health = 0;
                if (type == 4) continue; // a tower dives at once to follow a checker of its own
                // An enemy 25 units away on x gives sqrt(625) = 25, and one 12.5 units away on z
                // gives sqrt(4 × 156.25) = 25, so both sit on the ellipse.
                var d = e.transform.position - player.position;
                // The spot is picked 0.2 s before the enemy appears, while the ship sails on.
                Assert.InRange((float)Math.Sqrt(d.x * d.x + 4 * d.z * d.z), 20, 30);
                // d points from the player to the enemy, so a dot product below -0.95 means the
                // enemy's forward points back at the player within about 18 degrees, measured
                // level.
                Assert.True(Vector3.Dot(e.transform.forward, new Vector3(d.x, 0, d.z).normalized) < -0.95f);
            }
        }
        return count;
    }

    /// <summary>
    /// This only zeroes health; EnemyDeath removes the ships on later frames, so callers wait
    /// afterwards.
    /// </summary>
    static void SinkAll()
    {
        foreach (var e in GameObject.FindGameObjectsWithTag("Enemy")) e.GetComponent<EnemyDeath>().health = 0;
    }

    [Fact]
    public void W1_ClearedWaveDarkensPausesAndOpensUpgradesThenNextWaveFromTenGivesALife()
    {
        Play.Scene(1, tut: 1);
        var waves = Play.Get<WaveManager>("Managers");
        var death = Play.Get<PlayerDeath>("Player");
        // Invincibility stops the enemies from ending the run during the long stretches of play
        // below.
        death.invincible = true;
        var seen = new HashSet<GameObject>();

        // A spawn checker brings its enemy once, though slow frames run five physics steps each.
        var checker = UnityEngine.Object.Instantiate(waves.spawnChecker).GetComponent<SpawnChecker>();
        checker.enemy = waves.typesOfEnemies[6];
        checker.spawnRadius = 25;
        // Frames of 0.1 s over 0.3 s stand in for slow frames; the frame time is set back to 1/60
        // before Spawned, whose frame count depends on it.
        Host.FrameTime = 0.1f;
        Host.Run(0.3f);
        Host.FrameTime = 1f / 60;
        // Single proves that only one Frigate came. It goes into seen so that Spawned skips it,
        // and it is destroyed so it can't count toward the wave.
        var frigate = Assert.Single(Host.SceneObjects, g => g.name == "Frigate(Clone)");
        seen.Add(frigate);
        UnityEngine.Object.Destroy(frigate);

        // Wave 1: a round of 2 Sloops, then a round of 3 (once in 20 with a Chaser besides).
        Assert.Equal(5, Spawned(20, 0, 1, seen, rare: 2));
        Assert.Equal("1", Text("WaveNum"));
        // On wave 1 the stored high wave is still 0; it reads 9 only once wave 10 has started.
        Assert.Equal(0, PlayerPrefs.GetInt("highwave"));
        Assert.False(waves.spawning);
        // Spawning has stopped but the ships are still afloat, so enemiesLeft equals the live
        // count and the screen stays shut.
        Assert.Equal(GameObject.FindGameObjectsWithTag("Enemy").Length, waves.enemiesLeft);
        Assert.False(Open("Upgrade1"));

        SinkAll();
        // One second lets EnemyDeath sink the ships and the manager see zero enemies left, which
        // opens the screen.
        Play.Do("wait 1");
        Assert.Equal(0, waves.enemiesLeft);
        Assert.True(Open("Upgrade1"));
        // The black screen is half dimmed, with alpha between 0.3 and 0.5, while the screen is
        // open.
        Assert.InRange(Play.Get<Image>("BlackScreen").color.a, 0.3f, 0.5f);
        Assert.False(Play.Get<PlayerMovement>("Player").enabled);
        Assert.False(Play.Get<SteeringWheelController>("SteeringWheel").enabled);
        Assert.False(Play.Get<FIRE2>("Player").enabled);
        Assert.Null(GameObject.Find("DropChecker(Clone)"));

        // Jump to wave 10 while the screen is open; closing it resumes everything.
        waves.waveNum = 9;
        // A click that succeeds prints nothing.
        Assert.Equal("", Play.Do("click Upgrade1"));
        Assert.False(Open("Upgrade1"));
        Assert.True(Play.Get<PlayerMovement>("Player").enabled);
        Assert.True(Play.Get<SteeringWheelController>("SteeringWheel").enabled);
        // Wave 10's first enemies may come within these 1.5 s.
        int wave10 = Spawned(1.5f, 3, 8, seen, sink: true);
        Assert.True(Play.Get<FIRE2>("Player").enabled);
        Assert.True(Play.Get<Image>("BlackScreen").color.a < 0.05f);
        Assert.Equal("10", Text("WaveNum"));
        Assert.Equal(9, PlayerPrefs.GetInt("highwave"));
        // After the screen closes there is a drop checker or a treasure already lying in the
        // scene.
        Assert.True(GameObject.Find("DropChecker(Clone)") != null || GameObject.FindGameObjectWithTag("Treasure") != null);

        // Wave 10: two rounds of 6, types 3 to 7; cleared, it gives a life and no upgrade screen.
        Assert.Equal(12, wave10 + Spawned(24, 3, 8, seen, sink: true));
        // Clearing wave 10 leaves the player with 4 lives, the life it grants included.
        Assert.Equal(4, death.lives);
        Assert.False(Open("Upgrade1"));
        Assert.True(Play.Get<PlayerMovement>("Player").enabled);
        // One more second starts wave 11 with no screen in between.
        Play.Do("wait 1");
        Assert.Equal("11", Text("WaveNum"));
        // No errors were logged at any point in the run; every test here ends with this check.
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Child 0 of each upgrade button holds its title text.
    /// </summary>
    static string Title(int button) { return GameObject.Find("Upgrade" + button).transform.GetChild(0).GetComponent<Text>().text; }

    /// <summary>Opens the screen for the wave as WaveManager does until the title is offered, and presses it.</summary>
    static void Pick(int wave, string title)
    {
        var waves = Play.Get<WaveManager>("Managers");
        // The wave number is set before Initialize because it chooses the pool the offers come
        // from.
        waves.waveNum = wave;
        for (int tries = 0; tries < 100; tries++)
        {
            waves.upgradeScreen.SetActive(true);
            waves.upgradeScreen.GetComponent<UpgradeManager>().Initialize();
            for (int i = 1; i <= 3; i++)
                if (Title(i) == title)
                {
                    Play.Do("click Upgrade" + i);
                    // A pick must close the screen, which also shows that the click reached the
                    // button.
                    Assert.False(Open("Upgrade1"));
                    return;
                }
        }
        Assert.Fail(title + " never offered on wave " + wave);
    }

    [Fact]
    public void W3_UpgradeScreenOffersThreeFromTheWavePoolAndEachPickAppliesItsEffect()
    {
        Play.Scene(1, tut: 1);
        // A tenth of a second lets the scene's start-up run before its components are read.
        Play.Do("wait 0.1");
        var waves = Play.Get<WaveManager>("Managers");
        var death = Play.Get<PlayerDeath>("Player");
        var fire = Play.Get<FIRE2>("Player");
        var move = Play.Get<PlayerMovement>("Player");
        // The panel moves down with each pick; its y is checked after the first pick and again at
        // the end.
        var panel = waves.upgradeScreen.GetComponent<UpgradeManager>().upgradePanel.GetComponent<RectTransform>();
        ShieldController Shield(string name) { return Play.Get<ShieldController>(name); }
        bool Active(string name) { return GameObject.Find(name) != null; }
        var manager = waves.upgradeScreen.GetComponent<UpgradeManager>();
        Sprite Panel() { return manager.transform.GetChild(0).GetComponent<Image>().sprite; }
        string Message() { return manager.transform.GetChild(1).GetComponent<Text>().text; }
        // Counts only active children of oCannon, so it tracks the muzzles Cannoneer turns on.
        int Muzzles() { return fire.oCannon.Cast<Transform>().Count(c => c.gameObject.activeSelf); }

        // Hurt on wave 1: the Deckhand first, then two distinct picks from the wave's pool.
        death.lives = 2;
        waves.waveNum = 1;
        waves.upgradeScreen.SetActive(true);
        waves.upgradeScreen.GetComponent<UpgradeManager>().Initialize();
        // Child 1 of the screen holds the message text.
        Assert.Equal("Pick one o' these ruffians to bring aboard. We've got room fer 9 more.", Message());
        Assert.Equal("Deckhand", Title(1));
        Assert.NotEqual(Title(2), Title(3));
        Assert.Subset(new HashSet<string> { "Alchemist", "Bucaneer", "Shipwright", "Powder Monkey", "Deadeye", "Captain" }, new HashSet<string> { Title(2), Title(3) });
        // Child 3 of a button is hidden among wave 1's offers but shown among the officers offered
        // on wave 4.
        Assert.False(GameObject.Find("Upgrade1").transform.GetChild(3).gameObject.activeSelf);
        Play.Do("click Upgrade1");
        // The Deckhand raises both lives and maxLives to 4, and the fourth heart image is shown.
        Assert.Equal(4, death.lives);
        Assert.Equal(4, death.maxLives);
        Assert.True(GameObject.Find("Health Circle").transform.GetChild(3).GetComponent<Image>().enabled);
        // One pick moves the panel to y = -95.
        Assert.Equal(-95, panel.anchoredPosition.y, 3);
        Assert.False(Open("Upgrade1"));

        Pick(1, "Alchemist"); Assert.Equal(0.2f, fire.knockback);
        Pick(1, "Alchemist II"); Assert.Equal(0.3f, fire.knockback);
        Pick(1, "Bucaneer"); Assert.Equal(4.5f, move.maxSpeed, 4);
        Pick(1, "Buccaner II"); Assert.Equal(5, move.maxSpeed, 4);
        Pick(1, "Shipwright");
        foreach (var name in new[] { "FrontShield", "RightShield", "LeftShield" })
        {
            Assert.True(Shield(name).purchased && Shield(name).GetComponent<BoxCollider>().enabled && Shield(name).GetComponent<MeshRenderer>().enabled);
            Assert.Equal(1, Shield(name).shieldHP);
        }
        Pick(1, "Shipwright II"); Assert.Equal(2, Shield("FrontShield").shieldHP);
        Pick(1, "Powder Monkey"); Assert.Equal(2, fire.penetration);
        Pick(1, "Powder Monkey II"); Assert.Equal(10, fire.penetration);
        // Deadeye sets gravity to 0.09; Captain then multiplies it by 1.5, so 0.09 × 1.5 = 0.135,
        // and ballSpeed reaches 12.5.
        Pick(1, "Deadeye"); Assert.Equal(0.09f, fire.gravity, 4);
        Pick(1, "Captain"); Assert.Equal(12.5f, fire.ballSpeed, 4); Assert.Equal(0.135f, fire.gravity, 4);

        // Wave 4 offers the officers on the gold panel.
        waves.waveNum = 4;
        waves.upgradeScreen.SetActive(true);
        manager.Initialize();
        // Wave 4 shows the gold panel; wave 5's offers in the lines below do not.
        Assert.Same(manager.goldPanel, Panel());
        Assert.Equal("Now these are some real salty dogs. Pick one to serve as an officer.", Message());
        Assert.Equal(new HashSet<string> { "Demolitionist", "Quartermaster", "Cannoneer" }, new HashSet<string> { Title(1), Title(2), Title(3) });
        Assert.True(GameObject.Find("Upgrade1").transform.GetChild(3).gameObject.activeSelf);
        Pick(4, "Quartermaster"); Assert.Equal(2, fire.reloadSlots); Assert.True(Play.Get<Image>("CannonballIndicator2").enabled);
        Pick(4, "Demolitionist"); Assert.Equal(1, fire.bomb);
        // Cannoneer swaps C1 for C2 and brings the active muzzles to 2; Cannoneer II later gives
        // C3 and 3.
        Pick(4, "Cannoneer"); Assert.True(Active("C2") && !Active("C1")); Assert.Equal(2, Muzzles());

        // Captain II multiplies gravity by 1.5 again: 0.135 × 1.5 = 0.2025.
        Pick(5, "Captain II"); Assert.Equal(15, fire.ballSpeed, 4); Assert.Equal(0.2025f, fire.gravity, 4);
        Assert.NotSame(manager.goldPanel, Panel());
        Pick(5, "Ghost"); Assert.True(fire.ghost);
        // Swashbuckler halves gravity to 0.10125, lowers ballSpeed from 15 to 10, and raises
        // maxSpeed to 8; Magician then brings it to 7.75 and Corsair to 7.
        Pick(5, "Swashbuckler"); Assert.Equal(10, fire.ballSpeed, 4); Assert.Equal(0.10125f, fire.gravity, 4); Assert.Equal(8, move.maxSpeed, 4);
        Pick(5, "Scallywag"); Assert.True(fire.oracle);
        Pick(5, "Twins"); Assert.True(fire.twinShot);
        Pick(5, "Magician"); Assert.Equal(Vector3.one * 0.5f, move.transform.localScale); Assert.Equal(7.75f, move.maxSpeed, 4);
        Pick(5, "Corsair"); Assert.Equal(0.87f, fire.cannonCool, 4); Assert.Equal(7, move.maxSpeed, 4);

        Pick(9, "Quartermaster II"); Assert.Equal(3, fire.reloadSlots); Assert.True(Play.Get<Image>("CannonballIndicator3").enabled);
        Assert.Equal("Blimey! This'll be the last hand we can fit on board.", Message());
        Pick(9, "Cannoneer II"); Assert.True(Active("C3") && !Active("C2")); Assert.Equal(3, Muzzles());
        Pick(9, "Demolitionist II"); Assert.Equal(2, fire.bomb);

        // The 24 picks made in this test leave 25 newline-separated parts in the list text.
        Assert.Equal(25, manager.upgradeText.GetComponent<Text>().text.Split('\n').Length);
        // Eleven picks on wave 1 each moved the panel 95 and the thirteen later ones each moved it
        // 54.5, so 1045 + 708.5 = 1753.5 down.
        Assert.Equal(-95 * 11 - 54.5f * 13, panel.anchoredPosition.y, 3);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void W4_ScriptedWaveSpawnsOpensUpgradesAtZeroAndWaveElevenTakesTheLives()
    {
        // The game scene with a GameController in place of its WaveManager.
        Play.Scene(1, tut: 1);
        var waves = Play.Get<WaveManager>("Managers");
        // WaveManager is turned off and GameController gets the same prefabs, radius and screen,
        // so the two are checked on the same assets.
        waves.enabled = false;
        var game = new GameObject("GameController").AddComponent<GameController>();
        game.spawnChecker = waves.spawnChecker;
        game.typesOfEnemies = waves.typesOfEnemies;
        game.spawnRadius = 25;
        game.upgradeScreen = waves.upgradeScreen;
        Play.Get<PlayerDeath>("Player").invincible = true;

        var seen = new HashSet<GameObject>();
        // The scripted wave 1 is two Sloops within 2 s; unlike WaveManager, the high wave stored
        // already reads 1.
        Assert.Equal(2, Spawned(2, 0, 1, seen));
        Assert.Equal("1", Text("WaveNum"));
        Assert.Equal(1, PlayerPrefs.GetInt("highwave"));
        Assert.Equal(2, game.enemiesLeft);
        Assert.False(Open("Upgrade1"));

        // The count is zeroed directly; the two ships stay in the scene, and the screen opens all
        // the same.
        game.enemiesLeft = 0;
        Play.Do("wait 1");
        Assert.True(Open("Upgrade1"));
        Assert.InRange(Play.Get<Image>("BlackScreen").color.a, 0.3f, 0.5f);
        Assert.False(Play.Get<PlayerMovement>("Player").enabled);
        Assert.False(Play.Get<SteeringWheelController>("SteeringWheel").enabled);

        // The screen is closed through the method rather than a click.
        game.CloseUpgradeScreen();
        Assert.False(Open("Upgrade1"));
        Assert.True(Play.Get<PlayerMovement>("Player").enabled);
        Assert.True(Play.Get<SteeringWheelController>("SteeringWheel").enabled);
        // Wave 2 brings six more Sloops; the two left over from wave 1 are already in seen and are
        // not counted.
        Assert.Equal(6, Spawned(3.5f, 0, 1, seen));
        Assert.Equal("2", Text("WaveNum"));
        Assert.Equal(2, PlayerPrefs.GetInt("highwave"));
        Assert.Equal(6, game.enemiesLeft);

        // With waveNum at 10 and no enemies left, the next wave is 11, which leaves the player no
        // lives.
        game.waveNum = 10;
        game.enemiesLeft = 0;
        Play.Do("wait 1");
        game.CloseUpgradeScreen();
        Play.Do("wait 0.1");
        Assert.Equal("11", Text("WaveNum"));
        Assert.Equal(0, Play.Get<PlayerDeath>("Player").lives);
        Assert.Empty(Host.Errors);
    }
}
