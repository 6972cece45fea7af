/*
 * Checks how enemy cannon, flame towers, terrain, ramming and shields damage the player and
 * enemies, and what the health bar shows. Most facts load scene 1, usually through Quiet, which
 * switches off the WaveManager so that only enemies made by Spawn act. Spawn instantiates prefabs
 * from WaveManager.typesOfEnemies by index, and Shots counts pooled balls as they leave the
 * ObjectPooler for one enemy. Each fact advances time with Play.Do commands, Host.Frame or
 * Host.Run, then asserts on lives, health, materials, colliders and PlayerPrefs counters. Every
 * fact ends by asserting that Host.Errors is empty.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>C7-C12: enemy cannon, flame towers, enemy and player damage, the health bar, shields.</summary>
public class DamageTests
{
    static GameObject Player => GameObject.Find("Player");
    /// <summary>
    /// Found by name on each access, so after Retry reloads the scene it reads the new Player's
    /// PlayerDeath.
    /// </summary>
    static PlayerDeath Death => Player.GetComponent<PlayerDeath>();

    // The Game scene with no waves, so that only the test's own enemies are about.
    static void Quiet(bool still = true)
    {
        Play.Scene(1);
        Play.Get<WaveManager>("Managers").enabled = false;
        // With still true the player cannot move off the offsets at which enemies are spawned; the
        // first C10 fact passes false and keeps PlayerMovement running.
        Player.GetComponent<PlayerMovement>().enabled = !still;
        Host.Frame();
    }

    static GameObject Spawn(int type, Vector3 at)
    {
        return Object.Instantiate(Play.Get<WaveManager>("Managers").typesOfEnemies[type], at, Quaternion.identity);
    }

    // Counts the pooled balls the enemy fires, keeping it at the offset from the player.
    static int Shots(GameObject enemy, float seconds, Vector3 offset)
    {
        int shots = 0;
        // Seconds are turned into frames at 60 each: 1 s gives 60 frames, 0.1 s gives 6 and 1.7 s
        // gives 102.
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            // The enemy is put back at the offset before every frame, so its own movement never
            // takes it into or out of range.
            enemy.transform.position = Player.transform.position + offset;
            // Only balls idle before the frame are watched, so a ball that becomes active during
            // it with this enemy as source is one new shot, and balls already in flight are not
            // counted again.
            var idle = ObjectPooler.current.pooledObjects.Where(b => !b.activeSelf).ToList();
            Host.Frame();
            shots += idle.Count(b => b.activeSelf && b.GetComponent<BOOM>().source == enemy);
        }
        return shots;
    }

    [Fact]
    public void C7_GunboatAimsAtThePlayerAndFiresAPooledBallEachReloadInRange()
    {
        Quiet();
        var gun = Spawn(3, Vector3.zero);
        Assert.Equal(0, Shots(gun, 1, new Vector3(12, 0, 0)));
        var cannon = gun.GetComponent<EnemyShoot>().oCannon;
        // The gunboat sits 12 along +x from the player, so facing the player means pointing along
        // -x; at that distance it turns its cannon but fires nothing.
        Assert.True(Vector3.Angle(cannon.forward, -Vector3.right) < 1);

        Assert.Equal(1, Shots(gun, 0.1f, new Vector3(6, 0, 0)));
        var ball = ObjectPooler.current.pooledObjects.Single(b => b.activeSelf).GetComponent<BOOM>();
        Assert.False(ball.playerShoot);
        // The ball's heading only has to lie within 40 degrees of the direction to the player.
        Assert.True(Vector3.Angle(ball.cannonRotation, -Vector3.right) < 40);
        // One shot in the first 0.1 s, none in the next 1.7 s and one in the following 0.4 s: at
        // range 6 the second shot comes between 1.8 and 2.2 s after the start.
        Assert.Equal(0, Shots(gun, 1.7f, new Vector3(6, 0, 0)));
        Assert.Equal(1, Shots(gun, 0.4f, new Vector3(6, 0, 0)));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C8_TowerFollowsItsCheckerRisesAtTheHandedSpotBurnsAndSinksWhenThePlayerLeaves()
    {
        Quiet();
        var tower = Spawn(4, Vector3.zero).GetComponent<TowerAI>();
        var flame = tower.flamethrower.transform.GetChild(0).GetComponent<BoxCollider>();
        Host.Run(0.1f);
        var checker = GameObject.Find("SpawnChecker(Clone)").transform;
        // Until a spot is found, the tower waits 8 below the checker's x and z, and the checker
        // names the tower as its parent.
        Assert.Equal(new Vector3(checker.position.x, -8, checker.position.z), tower.transform.position);
        Assert.Same(tower.gameObject, checker.GetComponent<SpawnChecker>().parent);

        // Gives the checker up to 60 frames; once hasLocation is set the checker is gone.
        for (int i = 0; i < 60 && !tower.hasLocation; i++) Host.Frame();
        Assert.True(tower.hasLocation);
        Assert.Null(GameObject.Find("SpawnChecker(Clone)"));
        // spot is endMarker raised by 2; the ripple marks it on the surface at y 0.05, and after
        // 2.5 s the tower stands at its x with y about -2 and the flame still off.
        var spot = tower.endMarker + Vector3.up * 2;
        Assert.True(Vector3.Distance(new Vector3(spot.x, 0.05f, spot.z), tower.tempRipple.transform.position) < 0.01f);
        Play.Do("wait 2.5");
        Assert.Equal(spot.x, tower.transform.position.x, 3);
        Assert.Equal(-2, tower.transform.position.y, 0.3f);
        Assert.False(flame.enabled);
        // Ten ahead along the tower's facing lights the flame's collider and particles; at 3.5
        // ahead the player is in the flame and loses one of three lives.
        Player.transform.position = new Vector3(spot.x, 0, spot.z) + tower.transform.forward * 10;
        Play.Do("wait 1");
        Assert.True(flame.enabled && flame.transform.parent.GetChild(1).GetComponent<ParticleSystem>().enableEmission);
        Player.transform.position = new Vector3(spot.x, 0, spot.z) + tower.transform.forward * 3.5f;
        Play.Do("wait 0.1");
        Assert.Equal(2, Death.lives);

        // Moving the player 40 away shuts the flame and clears hasLocation; within 6 s the tower
        // has a new spot 7 to 16 from the player.
        Player.transform.position += new Vector3(0, 0, 40);
        Play.Do("wait 0.1");
        Assert.False(flame.enabled || tower.hasLocation);
        Play.Do("wait 6");
        Assert.True(tower.hasLocation);
        Assert.InRange(Vector3.Distance(tower.endMarker, Player.transform.position), 7, 16);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C8_TrailerTowerBurnsAfterFourSecondsAndAFlameHurtsEveryFifthOfASecond()
    {
        Quiet();
        // Builds a trailer tower by hand: Flames under Trailer holds Fire, with a disabled 3-unit
        // trigger box and FlameDamage, and Particles, and TrailerTowerAI gets Flames as its
        // flamethrower.
        var flames = Scenes.Obj("Flames", Scenes.Obj("Trailer", null, -6));
        var fire = Scenes.Obj("Fire", flames);
        var box = fire.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3, 3, 3);
        box.enabled = false;
        fire.AddComponent<FlameDamage>();
        Scenes.Obj("Particles", flames).AddComponent<ParticleSystem>();
        flames.transform.parent.gameObject.AddComponent<TrailerTowerAI>().flamethrower = flames;

        // All three lives at 3.9 s and two at 4.1 s, so the flame starts near the four-second
        // mark.
        Play.Do("wait 3.9");
        Assert.Equal(3, Death.lives);
        Play.Do("wait 0.2");
        Assert.Equal(2, Death.lives);

        // The player is moved out of reach and a still frigate with health 10 stays in the flame
        // for 1 s; ending at 5 or 6 fits a hit each fifth of a second, allowing for where the
        // window starts.
        Player.transform.position = new Vector3(-6, 0, 30);
        var ship = Spawn(6, new Vector3(-6, 0, 0)).GetComponent<EnemyDeath>();
        ship.GetComponent<EnemyAI>().enabled = false;
        ship.health = 10;
        Play.Do("wait 1");
        Assert.InRange(ship.health, 5, 6);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C9_HitFlashesAndRevertsAndTheSinkingBreaksTheShipAndCountsIt()
    {
        Play.Scene(1);
        Play.Do("wait 0.5");
        // The sloop that the running waves spawned within the first 0.5 s.
        var enemy = GameObject.Find("Sloop(Clone)").GetComponent<EnemyDeath>();
        var waves = Play.Get<WaveManager>("Managers");
        int left = waves.enemiesLeft;
        var icon = enemy.GetComponent<UIIndicatorManager>().m_iconImage;
        var hull = enemy.mesh.transform.GetChild(0);
        var hullMat = hull.GetComponent<Renderer>().sharedMaterial;
        // With health 2 the first TakeDamage only flashes: the damage material replaces the hull's
        // and the mesh's, and the hull has its own material back within 0.1 s.
        enemy.health = 2;
        enemy.TakeDamage();
        Assert.Same(enemy.damageMat, hull.GetComponent<Renderer>().sharedMaterial);
        Assert.Same(enemy.damageMat, enemy.mesh.GetComponent<Renderer>().sharedMaterial);
        Play.Do("wait 0.1");
        Assert.Same(hullMat, hull.GetComponent<Renderer>().sharedMaterial);

        // The second hit sinks it: the object and its indicator icon are destroyed, the hull is
        // detached with a Rigidbody, the explosion and wood effects appear, enemiesLeft drops by
        // one, and points, sunks and TotalSunk rise.
        enemy.TakeDamage();
        Play.Do("wait 0.05");
        Assert.False(enemy);
        Assert.False(icon);
        Assert.Null(hull.parent);
        Assert.NotNull(hull.GetComponent<Rigidbody>());
        Assert.NotNull(GameObject.Find("Explode(Clone)"));
        Assert.NotNull(GameObject.Find("EffectWood(Clone)"));
        Assert.Equal(left - 1, waves.enemiesLeft);
        Assert.Equal(10, Play.Get<PointSystem>("Managers").points);
        Assert.Equal(1, Play.Get<PointSystem>("Managers").sunks);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalSunk"));

        // Past the first part, each has an even chance to break away: some sails of eight ships do.
        for (int i = 0; i < 8; i++) Spawn(0, new Vector3(0, 0, -60 - 10 * i)).GetComponent<EnemyDeath>().health = 0;
        Play.Do("wait 0.05");
        Assert.Contains(Host.SceneObjects, o => o.name == "Sail" && o.transform.parent == null);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C9_TerrainAndKnockedShipsSinkEnemiesTowersAreSpareAndTreasureDropsOnce()
    {
        Quiet();
        // A rock tile under one sloop, and at x -20 a knocked sloop beside a frigate and a tower
        // whose AI is off, all left to meet for 0.1 s.
        var rock = Object.Instantiate(Scenes.Tile("Rock"), new Vector3(20, 0, 0), Quaternion.identity);
        var wrecked = Spawn(0, new Vector3(20, 0, 0));
        var knocked = Spawn(0, new Vector3(-20, 0, 0)).GetComponent<EnemyDeath>();
        knocked.isKnocked = true;
        var hit = Spawn(6, new Vector3(-20, 0, 0.5f)).GetComponent<EnemyDeath>();
        var tower = Spawn(4, new Vector3(-20, 0, -0.5f)).GetComponent<EnemyDeath>();
        tower.GetComponent<TowerAI>().enabled = false;
        Host.Run(0.1f);
        // The sloop on the rock and the knocked sloop sink; the frigate is left with health 1 and
        // the tower keeps 3.
        Assert.False(wrecked);
        Assert.False(knocked);
        Assert.Equal(1, hit.health);
        Assert.Equal(3, tower.health);

        var drops = Play.Get<DropManager>("Managers");
        // With dropRate 100, two DropTreasure calls on the same enemy still leave a single pickup.
        drops.dropRate = 100;
        hit.DropTreasure();
        hit.DropTreasure();
        Assert.Single(drops.pickups);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C10_ZCostsALifeAndTheLastRunsTheDeathSequenceAndRetryReloads()
    {
        Quiet(false);
        // Keeps the first mesh and its children, to check later that death breaks them off and
        // that Retry builds a new mesh.
        var visual = Death.mesh;
        var parts = visual.transform.Cast<Transform>().ToList();
        // Each key Z costs one life: the damage material shows, the AudioSource pitch is 0.98 and
        // the material is back after 0.1 s; after the second loss damageEffect is active.
        Play.Do("key Z 0.03");
        Assert.Equal(2, Death.lives);
        Assert.Same(Death.damageMat, visual.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(0.98f, Player.GetComponent<AudioSource>().pitch, 3);
        Play.Do("wait 0.1");
        Assert.NotSame(Death.damageMat, visual.GetComponent<Renderer>().sharedMaterial);
        Assert.False(GameObject.Find("DamageSmoke"));
        Play.Do("key Z 0.03", "wait 0.05");
        Assert.True(Death.damageEffect.activeSelf);

        // The third loss ends the run: movement and firing are off, Music is gone, WhiteScreen is
        // over half opaque and screen.jpg is written, while the retry menu appears only 1.5 s
        // later.
        Play.Do("key Z 0.03", "wait 0.1");
        Assert.Equal(0, Death.lives);
        Assert.False(Player.GetComponent<PlayerMovement>().enabled || Player.GetComponent<FIRE2>().enabled);
        Assert.Null(GameObject.Find("Music"));
        Assert.True(GameObject.Find("WhiteScreen").GetComponent<Image>().color.a > 0.5f);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "screen.jpg")));
        Assert.False(Death.retryMenu.activeSelf);
        Play.Do("wait 1.5");
        Assert.True(Death.retryMenu.activeSelf && Death.UITreasure.activeSelf);
        Assert.All(parts, part => Assert.True(part && part.parent == null && part.GetComponent<Rigidbody>()));
        Assert.Empty(Death.holder.transform.Cast<Transform>());
        // Clicking Retry reloads the scene, so Death, found again, has three lives and a different
        // mesh.
        Assert.Equal("", Play.Do("click Retry", "wait 0.1"));
        Assert.Equal(3, Death.lives);
        Assert.NotSame(visual, Death.mesh);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C10_TerrainKillsAtOnceEnemiesHurtUnlessRammingAndInvincibleLosesNothing()
    {
        Quiet();
        // Invincible keeps all three lives, yet loseLife still sets Time.timeScale to 0.04, back
        // to 1 within 0.05 s.
        Death.invincible = true;
        Death.loseLife(null);
        Assert.Equal(3, Death.lives);
        Assert.Equal(0.04f, Time.timeScale);
        Host.Run(0.05f);
        Assert.Equal(1, Time.timeScale);
        Death.invincible = false;

        // While ramTime is positive, a touching sloop sinks at no cost; with ramTime 0 the next
        // sloop costs a life.
        var ram = Player.GetComponent<Ram>();
        ram.ramTime = 1;
        var rammed = Spawn(0, Player.transform.position + Vector3.forward);
        Play.Do("wait 0.1");
        Assert.False(rammed);
        Assert.Equal(3, Death.lives);
        ram.ramTime = 0;
        Spawn(0, Player.transform.position + Vector3.forward);
        Play.Do("wait 0.1");
        Assert.Equal(2, Death.lives);

        // A rock under the player takes both remaining lives at once and turns off its
        // BoxCollider.
        Object.Instantiate(Scenes.Tile("Rock"), Player.transform.position, Quaternion.identity);
        Host.Run(0.05f);
        Assert.Equal(0, Death.lives);
        Assert.False(Player.GetComponent<BoxCollider>().enabled);

        // Two enemies in one step on the last life: the death sequence still runs.
        Quiet();
        // On the last life, two sloops touching in the same step must still reach the death
        // sequence, seen in the disabled collider.
        Death.lives = 1;
        Spawn(0, Player.transform.position + Vector3.forward);
        Spawn(0, Player.transform.position + Vector3.forward);
        Host.Run(0.05f);
        Assert.False(Player.GetComponent<BoxCollider>().enabled);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C10_InTheTutorialSceneDeathReloadsItAfter1_3Seconds()
    {
        // Play.Fresh, then scene 2 is registered as Tutorial, built with Scenes.BuildGame, and
        // loaded directly.
        Play.Fresh();
        PlayerPrefs.SetInt("tut", 0);
        Host.RegisterScene(2, "Tutorial", Scenes.BuildGame);
        Host.LoadScene(2);
        var visual = Death.mesh;
        Death.lives = 1;
        // At 1.2 s after the last life the mesh is unchanged; by 1.35 s Tutorial is active again
        // with a new mesh and three lives.
        Play.Do("key Z 0.03", "wait 1.2");
        Assert.Same(visual, Death.mesh);
        Play.Do("wait 0.15");
        Assert.Equal("Tutorial", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotSame(visual, Death.mesh);
        Assert.Equal(3, Death.lives);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C11_HealthBarShowsMaxAndCurrentLivesSixAtMost()
    {
        Quiet();
        var bar = GameObject.Find("Health Circle").transform;
        // Reads the first twelve children of Health Circle as a string of 1s and 0s: by the
        // assertions, the first six show maximum lives and the next six current lives.
        System.Func<string> shown = () => string.Concat(Enumerable.Range(0, 12).Select(i => bar.GetChild(i).GetComponent<Image>().enabled ? "1" : "0"));
        Play.Do("key Z 0.03");
        // After one Z: maximum 3 gives 111000 and 2 lives give 110000.
        Assert.Equal("111000" + "110000", shown());
        // Maximum 8 and 7 lives both show as six 1s, the most the bar has.
        Death.maxLives = 8;
        Death.lives = 7;
        Host.Run(0.05f);
        Assert.Equal("111111" + "111111", shown());
        Assert.Empty(Host.Errors);
    }

    // An enemy ball (or a player's) that meets the shield from the front.
    static BOOM Ball(ShieldController shield, bool player)
    {
        // Places a pooled ball half a unit in front of the shield, heading back at it, marks it as
        // the player's or not, and runs 0.1 s so the two meet.
        var boom = ObjectPooler.current.GetPooledObject().GetComponent<BOOM>();
        boom.transform.position = shield.transform.position + Vector3.forward * 0.5f;
        boom.cannonRotation = -Vector3.forward;
        boom.gameObject.SetActive(true);
        boom.playerShoot = player;
        Play.Do("wait 0.1");
        return boom;
    }

    [Fact]
    public void C12_EnemyBallsWearTheShieldUntilItDropsAtOneAndRefreshRestoresIt()
    {
        Quiet();
        var shield = Play.Get<ShieldController>("FrontShield");
        var box = shield.GetComponent<BoxCollider>();
        // Bought, with refreshHealth 2, RefreshShield gives a shield of 2 hit points with its
        // collider and renderer on.
        shield.purchased = true;
        shield.refreshHealth = 2;
        shield.RefreshShield();
        Assert.True(box.enabled && shield.GetComponent<MeshRenderer>().enabled);
        // A player ball leaves shieldHP at 2; each enemy ball takes one, and the last turns off
        // collider and renderer while the player keeps three lives.
        Ball(shield, true);
        Assert.Equal(2, shield.shieldHP);
        Ball(shield, false);
        Assert.Equal(1, shield.shieldHP);
        // The ball that takes the last hit point ends on the shield too.
        Assert.False(Ball(shield, false).gameObject.activeSelf);
        Assert.False(box.enabled || shield.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(3, Death.lives);
        // RefreshShield restores shieldHP to refreshHealth and turns the shield back on.
        shield.RefreshShield();
        Assert.True(box.enabled && shield.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(2, shield.shieldHP);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C12_AnEnemySinksOnTheShieldATowerOrTerrainDropsItAndUnboughtItStaysOff()
    {
        Quiet();
        var front = Play.Get<ShieldController>("FrontShield");
        var right = Play.Get<ShieldController>("RightShield");
        var left = Play.Get<ShieldController>("LeftShield");
        // Not yet bought, the left shield stays off after RefreshShield.
        left.RefreshShield();
        Assert.False(left.GetComponent<BoxCollider>().enabled);
        foreach (var s in new[] { front, right, left })
        {
            s.purchased = true;
            s.refreshHealth = 3;
            s.RefreshShield();
        }
        // A sloop ahead, a tower with its AI off to the right and a rock to the left: the sloop
        // sinks at a cost of one front hit point, the right and left shields go off, and no life
        // is lost.
        var p = Player.transform.position;
        var sloop = Spawn(0, p + new Vector3(0, 0, 3.2f));
        Spawn(4, p + new Vector3(2.2f, 0, 0)).GetComponent<TowerAI>().enabled = false;
        Object.Instantiate(Scenes.Tile("Rock"), p + new Vector3(-3.6f, 0, 0), Quaternion.identity);
        Host.Run(0.1f);
        Assert.False(sloop);
        Assert.Equal(2, front.shieldHP);
        Assert.False(right.GetComponent<BoxCollider>().enabled);
        Assert.False(left.GetComponent<BoxCollider>().enabled);
        Assert.Equal(3, Death.lives);
        Assert.Empty(Host.Errors);
    }
}
