/*
 * Covers drops, the hook and power-ups, points, play time, the retry screen and the death
 * screenshot, all on the game scene past the tutorial. Game loads that scene with enemy spawning
 * off and, by default, holds the ship still. Enemy places an enemy with a chosen health, and Count
 * tallies scene objects by exact name to follow hooks, barrels and effects. Tests advance time
 * with Host.Run and Host.Frame and read state straight off components and PlayerPrefs. Most finish
 * by asserting that no errors were logged.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>P1-P5 drops, hook and power-ups; R1-R4 points, play time, retry screen and screenshot.</summary>
public class PickupScoreTests
{
    // The game scene after the tutorial, with the WaveManager's debug switch that spawns no enemies.
    // stop holds the ship still (set after the first frame, once Ram has cached the speed).
    static GameObject Game(bool stop = true)
    {
        Play.Scene(1, tut: 1);
        Play.Get<WaveManager>("Managers").spawnEnemies = false;
        Host.Frame();
        var ship = GameObject.Find("Player");
        if (stop) ship.GetComponent<PlayerMovement>().maxSpeed = ship.GetComponent<PlayerMovement>().curSpeed = 0;
        return ship;
    }

    /// <summary>
    /// Matches the exact name, so clones must be counted as "Name(Clone)".
    /// </summary>
    static int Count(string name) { return Host.SceneObjects.Count(g => g.name == name); }

    // A rammer stands still: its navmesh agent is off until a spawn checker turns it on.
    static EnemyDeath Enemy(Vector3 at, float health)
    {
        var enemy = Object.Instantiate(Play.Get<WaveManager>("Managers").typesOfEnemies[1], at, Quaternion.identity).GetComponent<EnemyDeath>();
        // Health is overwritten, so each test picks how much damage it needs to observe.
        enemy.health = health;
        return enemy;
    }

    [Fact]
    public void P1_SinkingEnemyDropsAtRateAndTreasureFallsSettlesFarAwayIsListedAndSinksAway()
    {
        var ship = Game(stop: false);
        var drops = Play.Get<DropManager>("Managers");
        // Flame and barrel kills call DropTreasure: a pickup at dropRate percent, once, where the enemy sank.
        drops.dropRate = 0;
        // With dropRate 0, no pickup is listed.
        Enemy(new Vector3(20, 0, 0), 1).DropTreasure();
        Assert.Empty(drops.pickups);
        drops.dropRate = 100;
        var enemy = Enemy(new Vector3(30, 0, 0), 1);
        enemy.DropTreasure();
        // A second call with dropRate 100 still leaves a single pickup, placed at the enemy's
        // position.
        enemy.DropTreasure();
        var pickup = Assert.Single(drops.pickups);
        Assert.Contains(pickup.tag, new[] { "FlamePickup", "RamPickup", "HealthPickup", "BarrelPickup" });
        Assert.Equal(enemy.transform.position, pickup.transform.position);

        // The wave manager's drop: the checker hands a treasure on, which starts high above the ship;
        // one, though slow frames run five physics steps each.
        drops.Drop();
        var from = ship.transform.position;
        // Three 0.1 s frames, then back to the normal 1/60 s step.
        Host.FrameTime = 0.1f;
        Host.Run(0.3f);
        Host.FrameTime = 1f / 60;
        // The checker is gone and there is exactly one Treasure, above y 40 at the ship's x, not
        // yet listed.
        Assert.Equal(0, Count("DropChecker(Clone)"));
        var treasure = Assert.Single(GameObject.FindGameObjectsWithTag("Treasure"));
        Assert.True(treasure.transform.position.y > 40);
        Assert.Equal(ship.transform.position.x, treasure.transform.position.x, 1);
        Assert.DoesNotContain(treasure, drops.pickups);
        // By 16.5 s more it has landed and added itself to pickups.
        Host.Run(16.5f);
        var spot = treasure.transform.position;
        Assert.Contains(treasure, drops.pickups);
        // It settles on its spot, one above the sea.
        Assert.Equal(1, spot.y, 0.1f);
        // The ground spot is at least 28 away from where the ship stood when the drop began.
        Assert.True(Vector3.Distance(new Vector3(spot.x, 0, spot.z), from) >= 28);
        // It stays put for 3.3 s, sinks within 0.6 s more, and is destroyed 0.7 s after that,
        // leaving only the first pickup listed.
        Host.Run(3.3f);
        Assert.Equal(spot, treasure.transform.position);
        Host.Run(0.6f);
        Assert.True(treasure.transform.position.y < spot.y - 0.1f);
        Host.Run(0.7f);
        Assert.True(treasure == null);
        Assert.Equal(new[] { pickup }, drops.pickups);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void P2_OneHookPerListedPickupInRangeReelsItInAndAppliesIt()
    {
        var ship = Game();
        var drops = Play.Get<DropManager>("Managers");
        var points = Play.Get<PointSystem>("Managers");
        // A treasure placed in range gets its hook once it has come down and listed itself.
        var treasure = Object.Instantiate(drops.treasure, ship.transform.position + Vector3.right * 8, Quaternion.identity);
        // No hook has appeared after 2 s. By 4.5 s the treasure has been reeled in and applied: it
        // is gone and the score is 20.
        Host.Run(2);
        Assert.Equal(0, Count("Hook(Clone)"));
        Host.Run(2.5f);
        Assert.True(treasure == null);
        Assert.Equal(20, points.points);

        var lives = ship.GetComponent<PlayerDeath>();
        lives.lives = 5;
        // Flame, ram, health, barrel and a second health pickup around the ship, listed as ChooseDrop does.
        var kinds = drops.drops.Concat(new[] { drops.drops[2] }).ToArray();
        for (int i = 0; i < kinds.Length; i++)
        {
            // Five pickups at 72-degree steps on a circle of radius 6; for i = 1, a = 2π/5.
            float a = i * 2 * Mathf.PI / kinds.Length;
            drops.pickups.Add(Object.Instantiate(kinds[i], ship.transform.position + new Vector3(Mathf.Sin(a), 0, Mathf.Cos(a)) * 6, Quaternion.identity));
        }
        // far sits 20 behind the ship, out of range, so it stays listed.
        var far = Object.Instantiate(drops.drops[0], ship.transform.position + Vector3.forward * -20, Quaternion.identity);
        drops.pickups.Add(far);
        Host.Frame();
        // Five hooks at once and still five 0.2 s later, so no pickup gets a second hook; all are
        // gone by 1.2 s.
        Assert.Equal(5, Count("Hook(Clone)"));
        Host.Run(0.2f);
        Assert.Equal(5, Count("Hook(Clone)"));
        Host.Run(1);
        Assert.Equal(0, Count("Hook(Clone)"));
        Assert.Equal(new[] { far }, drops.pickups);
        Assert.Equal(6, lives.lives);
        float ram = ship.GetComponent<Ram>().ramTime;
        Assert.InRange(ram, 4.5f, 6);
        // flameTime ends 4 above ramTime and barrelTime equals it, and the points are unchanged at
        // 20.
        Assert.Equal(ram + 4, ship.GetComponent<Flamethrower>().flameTime, 1);
        Assert.Equal(ram, ship.GetComponent<RumBarrel>().barrelTime, 1);
        Assert.Equal(20, points.points);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void P3_FlamesAndTheirCollidersAreOnWhileFlameTimeLasts()
    {
        var flames = Game().GetComponent<Flamethrower>();
        // flameWeapon's first child holds the damage collider and its second the particles.
        var fire = flames.flameWeapon.GetChild(0).GetComponent<BoxCollider>();
        var particles = flames.flameWeapon.GetChild(1).GetComponent<ParticleSystem>();
        Assert.False(fire.enabled || particles.isPlaying);
        flames.flameTime = 10;
        Host.Frame();
        Assert.True(fire.enabled && particles.isPlaying);
        var enemy = Enemy(fire.transform.position, 100);
        // Both are still on at 9.7 s of the 10 and off 0.4 s later; the enemy placed on the
        // collider has lost health.
        Host.Run(9.7f);
        Assert.True(fire.enabled && particles.isPlaying);
        Assert.True(enemy.health < 100);
        Host.Run(0.4f);
        Assert.False(fire.enabled || particles.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void P4_RamPartsGrowAndMaxSpeedIsEightWhileRamTimeLastsThenSpeedComesBack()
    {
        var ship = Game(stop: false);
        var move = ship.GetComponent<PlayerMovement>();
        var ram = ship.GetComponent<Ram>();
        var spike = ram.ram.GetChild(0);
        // A speed picked since the start, as Bucaneer sets it, comes back after the ram.
        move.maxSpeed = 4.5f;
        ram.ramTime = 6;
        // At 1.5 s maxSpeed is 8, the spike's collider and particles are on at full scale, and
        // speed is above 6. At 7 s the 6 s ram has ended, 4.5 comes back and the spike has shrunk.
        Host.Run(1.5f);
        Assert.Equal(8, move.maxSpeed);
        Assert.True(spike.GetComponent<BoxCollider>().enabled && spike.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(1, spike.localScale.x, 2);
        Assert.True(move.curSpeed > 6);
        Host.Run(5.5f);
        Assert.Equal(4.5f, move.maxSpeed);
        Assert.False(spike.GetComponent<BoxCollider>().enabled || spike.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(spike.localScale.x < 0.01f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void P5_BarrelsEveryHalfSecondExplodeOnTheirTimerAndHurtEnemiesWithinFive()
    {
        var ship = Game();
        var rum = ship.GetComponent<RumBarrel>();
        var at = rum.barrelSpawn.transform.position;
        // near is 4 from the barrel spawn, inside the radius of 5; far is 8 away, outside it.
        var near = Enemy(new Vector3(at.x + 4, 0, at.z), 1000);
        var far = Enemy(new Vector3(at.x + 8, 0, at.z), 1000);
        rum.barrelTime = 2;
        Host.Run(2.5f);
        // A barrelTime of 2 with one barrel every half second gives 4 barrels.
        Assert.Equal(4, Count("Barrel(Clone)"));
        Host.Run(0.9f);
        // The first explosion comes between 3.4 s and 3.7 s.
        Assert.Equal(1000, near.health);
        Host.Run(0.3f);
        Assert.True(near.health < 1000);
        // Each barrel explodes once.
        Host.Run(1.4f);
        // By 5.1 s there are four poof effects, one per barrel; by 7.7 s no barrels remain.
        Assert.Equal(4, Count("EffectPoof2(Clone)"));
        Host.Run(2.6f);
        Assert.Equal(0, Count("Barrel(Clone)"));
        Assert.Equal(1000, far.health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void R1_PointsAndSinksAddUpShownScoreEasesAndBestsStayInPrefs()
    {
        Play.Scene(1, tut: 1);
        Play.Get<WaveManager>("Managers").spawnEnemies = false;
        // An earlier run's bests.
        PlayerPrefs.SetInt("Ships Sunk", 3);
        PlayerPrefs.SetInt("highscore", 50);
        var score = Play.Get<PointSystem>("Managers");
        var shown = Play.Get<Text>("PointDisplay");
        var sunk = Play.Get<Text>("SunkDisplay");
        Host.Frame();
        // As a sinking ship does.
        score.AddPoints(30);
        score.AddSunks(2);
        Host.Frame();
        // The shown score eases toward the total: one frame after 30 points it reads 3.
        Assert.Equal("3", shown.text);
        Assert.True(score.GetComponent<AudioSource>().isPlaying);
        // Ships Sunk stays at the stored 3 after two sinks and becomes 4 after four, so the pref
        // keeps a best, as highscore does (50 kept, 70 taken).
        Assert.Equal(3, PlayerPrefs.GetInt("Ships Sunk"));
        Assert.Equal("3", sunk.text);
        Assert.Equal(50, PlayerPrefs.GetInt("highscore"));
        score.AddPoints(40);
        score.AddSunks(2);
        Host.Run(2);
        Assert.Equal("70", shown.text);
        Assert.Equal(70, PlayerPrefs.GetInt("highscore"));
        Assert.Equal(4, PlayerPrefs.GetInt("Ships Sunk"));
        Assert.Equal("4", sunk.text);
        score.timedPoints = true;
        Host.Run(8.1f);
        // With timedPoints on, 8.1 s add 2 points.
        Assert.Equal(72, score.points);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void R2_TotalTimeGrowsEveryTwoSecondsOfRealTime()
    {
        Play.Scene(1, tut: 1);
        var tracker = Play.Get<TimeTracker>("Managers");
        // Still 0 at 1.9 s and 2 at 2.1 s, so the total grows in steps of 2.
        Host.Run(1.9f);
        Assert.Equal(0, tracker.totalTime);
        Host.Run(0.2f);
        Assert.Equal(2, tracker.totalTime, 1);
        // Half-speed game time: the total still follows real time.
        Time.timeScale = 0.5f;
        // At timeScale 0.5, Host.Run(4) still adds about 4 to the total, and the value is saved to
        // prefs.
        Host.Run(4);
        Assert.InRange(tracker.totalTime, 5.9f, 6.11f);
        Assert.Equal(tracker.totalTime, PlayerPrefs.GetFloat("totalTime"));
        // After a Retry the new scene's tracker goes on from the last save point.
        Time.timeScale = 1;
        Play.Do("key Z 0.1", "wait 2", "click Retry", "wait 2.1");
        // After Retry the new tracker's total falls within the last 2.1 s of realtimeSinceStartup.
        Assert.InRange(Play.Get<TimeTracker>("Managers").totalTime, Time.realtimeSinceStartup - 2.1f, Time.realtimeSinceStartup);
        Assert.Empty(Host.Errors);
    }

    // Z costs a life a physics step, so a short press sinks the ship.
    static void Die() { Play.Do("key Z 0.1", "wait 1.2"); }

    [Fact]
    public void R3_RetryScreenShowsScoreAndHighscoreAndGrowsInAtItsCameraOffset()
    {
        Play.Scene(1, tut: 1);
        PlayerPrefs.SetInt("highscore", 80);
        Host.Frame();
        Play.Get<PointSystem>("Managers").AddPoints(45);
        Die();
        var retry = GameObject.Find("RetryMenu");
        var score = Play.Get<Text>("Score");
        // The retry screen shows the run's 45 and the stored best of 80, and the TapIcon is gone.
        Assert.Equal("45", score.text);
        Assert.Equal("HIGHSCORE: 80", Play.Get<Text>("Highscore").text);
        Assert.Null(GameObject.Find("TapIcon"));
        // Just after death its scale is still between 0.01 and 0.099.
        Assert.InRange(retry.transform.localScale.x, 0.01f, 0.099f);
        Play.Do("wait 2");
        // After 2 s it sits at the camera plus (-27.15, -17, 0) with scale (0.1, 0.086, 0.086),
        // and the Score text sits on the Chest.
        Assert.True(Vector3.Distance(Camera.main.transform.position + new Vector3(-27.15f, -17, 0), retry.transform.position) < 0.001f);
        Assert.True(Vector3.Distance(new Vector3(0.1f, 0.086f, 0.086f), retry.transform.localScale) < 0.001f);
        Assert.True(Vector3.Distance(GameObject.Find("Chest").transform.position, score.transform.position) < 0.001f);
        Assert.Empty(Host.Errors);
    }

    // Width and height from the JPEG's SOF0 segment.
    static int[] JpegSize(byte[] j)
    {
        // Starts after the 2-byte start marker and jumps segment by segment using the big-endian
        // length at i+2..i+3, which counts itself but not the marker, hence the +2. At an FF C0
        // marker, bytes 5-6 hold the height and 7-8 the width, returned as {width, height}. Gives
        // null if no such marker is found.
        for (int i = 2; i + 8 < j.Length; i += 2 + (j[i + 2] << 8 | j[i + 3]))
            if (j[i] == 0xFF && j[i + 1] == 0xC0) return new[] { j[i + 7] << 8 | j[i + 8], j[i + 5] << 8 | j[i + 6] };
        return null;
    }

    [Fact]
    public void R4_DeathSavesOneJpegWithWaveAndPointsThenAPlainCaptureForScreenCap()
    {
        Game(stop: false);
        Play.Get<PointSystem>("Managers").AddPoints(45);
        Host.Run(2);
        var path = Path.Combine(Application.persistentDataPath, "screen.jpg");
        Die();
        // Death writes a 1080 by 1920 screen.jpg, with the wave number 1 and the 45 points in the
        // screenshot texts.
        Assert.Equal(new[] { 1080, 1920 }, JpegSize(File.ReadAllBytes(path)));
        Assert.Equal("1", Play.Get<Text>("ScreenshotWaveNum").text);
        Assert.Equal("45", Play.Get<Text>("ScreenshotPointDisplay").text);
        var shots = Play.Get<Screenshotter>("Screenshotter");
        var cap = Assert.IsType<Texture2D>(shots.screenCap.GetComponent<RawImage>().texture);
        Assert.Equal(new[] { 1080, 1920 }, new[] { cap.width, cap.height });
        // After the capture, the screen camera is inactive and its post-processing is off.
        Assert.False(shots.screenCam.activeSelf || shots.screenCam.GetComponent<PostProcessingBehaviour>().enabled);
        // Once a run.
        File.Delete(path);
        // A second Screenshot in the same run writes no new file.
        shots.Screenshot();
        Host.Run(0.2f);
        Assert.False(File.Exists(path));
        Assert.Empty(Host.Errors);
    }
}
