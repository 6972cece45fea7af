using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>C1-C6: the player's cannon, cannonballs, bomb blasts, knockback and the enemies' steering, in the Game scene.</summary>
public class CannonTests
{
    static Transform Player => GameObject.Find("Player").transform;
    static FIRE2 Fire => Play.Get<FIRE2>("Player");
    static int Shots => PlayerPrefs.GetInt("TotalShots");

    // The balls of the pool that are in flight.
    static BOOM[] Balls() => ObjectPooler.current.pooledObjects.Where(b => b.activeSelf).Select(b => b.GetComponent<BOOM>()).ToArray();

    // The mouse command that points at a spot on the sea.
    static string Aim(Vector3 world)
    {
        var s = Camera.main.WorldToScreenPoint(world);
        return string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", s.x, s.y);
    }

    // An enemy of the wave manager's types (0 Sloop, 2 Chaser, 3 Gunboat, 5 Patroller, 6 Frigate), its agent on as a spawn sets it.
    static GameObject Enemy(int type, Vector3 at, float heading = 0)
    {
        var e = Object.Instantiate(Play.Get<WaveManager>("Managers").typesOfEnemies[type], at, Quaternion.Euler(0, heading, 0));
        e.GetComponent<NavMeshAgent>().enabled = true;
        return e;
    }

    // A frigate (health 3) that holds still, to be shot at.
    static EnemyDeath Target(Vector3 at)
    {
        var e = Enemy(6, at);
        e.GetComponent<EnemyAI>().enabled = false;
        return e.GetComponent<EnemyDeath>();
    }

    // A ball of the pool fired by an enemy.
    static BOOM EnemyBall(Vector3 at, Vector3 heading)
    {
        var ball = ObjectPooler.current.GetPooledObject().GetComponent<BOOM>();
        ball.transform.position = at;
        ball.cannonRotation = heading;
        ball.gameObject.SetActive(true);
        return ball;
    }

    [Fact]
    public void C1_SwipeTapAndKeyFirePooledBallsWithinTheReloadSlotsAndBuffer()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var slot = GameObject.Find("CannonballIndicator1");
        // A 0.4 s swipe fires once: the one slot takes a second to reload.
        Play.Do("drag 0 540 400 540 1900 0.4");
        Assert.Equal(1, Shots);
        foreach (var ball in Balls())
        {
            Assert.True(ball.playerShoot);
            Assert.Same(Player.gameObject, ball.source);
            Assert.Equal(0.3f, ball.gravity);
            Assert.Equal(0.5f, ball.transform.localScale.x);
            Assert.True(ball.cannonRotation.z > 0.99f);
        }
        Assert.Equal(0.3f, slot.GetComponent<Image>().color.a);
        Assert.False(slot.GetComponent<AudioSource>().isPlaying);
        Play.Do("wait 1.1");
        Assert.Equal(1f, slot.GetComponent<Image>().color.a);
        Assert.True(slot.GetComponent<AudioSource>().isPlaying);

        // A tap toward the front left, with swipe shooting off.
        Fire.swipeShoot = false;
        int shots = Shots;
        var before = Balls();
        Play.Do("drag 0 200 1200 200 1200 0.02");
        Assert.Equal(shots + 1, Shots);
        var tap = Balls().Except(before).Single();
        Assert.True(tap.cannonRotation.x < -0.5f && tap.cannonRotation.z > 0.5f);

        // W at the mouse with a twin shot: one ball each way.
        Fire.twinShot = true;
        Play.Do("wait 1", Aim(Player.position + new Vector3(5, 0, 5)), "key W 0.02");
        Assert.Equal(shots + 3, Shots);
        var twin = Balls().Where(b => b.transform.position.y > 0.9f).Select(b => b.cannonRotation).ToArray();
        Assert.Equal(2, twin.Length);
        Assert.Equal(-1, Vector3.Dot(twin[0], twin[1]), 2);
        Assert.Contains(twin, d => Vector3.Dot(d, new Vector3(0.7071f, 0, 0.7071f)) > 0.99f);
        // A swipe's twin shot too.
        Fire.swipeShoot = true;
        before = Balls();
        Play.Do("wait 1", "drag 0 540 900 540 1500 0.1");
        Assert.Equal(shots + 5, Shots);
        Assert.Contains(Balls().Except(before), b => b.cannonRotation.z < -0.99f);

        // One slot fires once; three loaded slots fire at once, then none fires until one reloads.
        Fire.twinShot = false;
        Play.Do("wait 1");
        shots = Shots;
        Play.Do("key W 0.1");
        Assert.Equal(shots + 1, Shots);
        Fire.reloadSlots = 3;
        Play.Do("wait 1.1", "key W 0.1");
        Assert.Equal(shots + 4, Shots);
        Play.Do("key W 0.4");
        Assert.Equal(shots + 4, Shots);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C2_BallDamagesEachEnemyItPiercesAndEndsWhenItsPenetrationIsUsed()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var first = Target(Player.position + new Vector3(5, 0, 0));
        var second = Target(Player.position + new Vector3(8, 0, 0));
        var far = Target(Player.position + new Vector3(11, 0, 0));
        Fire.penetration = 2;
        Play.Do(Aim(first.transform.position), "key W 0.02");
        var ball = Balls().Single();
        Play.Do("wait 0.55");
        Assert.Equal(2, first.health);
        Assert.True(ball.gameObject.activeSelf);
        Play.Do("wait 1");
        Assert.Equal(2, second.health);
        Assert.Equal(3, far.health);
        Assert.False(ball.gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("TotalShotsHit"));

        // An oracle ball homes on an enemy that comes within 3; the pool's next ball looks afresh.
        Fire.oracle = true;
        Fire.penetration = 1;
        Target(Player.position + new Vector3(6, 0, 1.5f));
        Play.Do(Aim(Player.position + new Vector3(6, 0, 0)), "key W 0.02");
        ball = Balls().Single();
        Play.Do("wait 0.5");
        Assert.True(ball.cannonRotation.z > 0.2f);
        Play.Do("wait 1");
        Assert.False(ball.gameObject.activeSelf);
        var port = Target(Player.position + new Vector3(-6, 0, 1.5f));
        Play.Do(Aim(Player.position + new Vector3(-6, 0, 0)), "key W 0.02");
        Assert.Same(ball, Balls().Single());
        Play.Do("wait 1");
        Assert.Equal(2, port.health);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C2_TerrainStopsBallsExceptGhostsAndTheSeaSinksThem()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var rock = Object.Instantiate(Play.Get<NewMapGenerator>("Map").tiles[0], Player.position + new Vector3(5, 0, 0), Quaternion.identity).transform;
        Play.Do(Aim(rock.position), "key W 0.02");
        var ball = Balls().Single();
        Play.Do("wait 0.4");
        Assert.False(ball.gameObject.activeSelf);

        Fire.ghost = true;
        Play.Do("wait 0.7", Aim(rock.position), "key W 0.02");
        ball = Balls().Single();
        Play.Do("wait 0.7");
        Assert.True(ball.gameObject.activeSelf && ball.transform.position.x > rock.position.x + 2);
        Play.Do("wait 0.4");
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
        Play.Do("wait 0.5");
        Assert.False(ball.gameObject.activeSelf);
        Assert.False(ball.ghost);

        // A player ball and an enemy ball meet head-on astern: both end.
        Play.Do(Aim(Player.position - new Vector3(0, 0, 5)), "key W 0.02");
        EnemyBall(Player.position + new Vector3(0, 1, -8), Vector3.forward);
        Play.Do("wait 0.5");
        Assert.Empty(Balls());
        Assert.Empty(Host.Errors);
    }

    // Demolitionist II sets bomb 2: the ball hands it to the blast it leaves at each enemy it
    // pierces and to the one where it ends, which grow by half.
    [Fact]
    public void C3_BlastDamagesEachEnemyOnceAndStrengthTwoIsLarger()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var hit = Target(Player.position + new Vector3(5, 0, 0));
        var near = Target(hit.transform.position + new Vector3(-1, 0, 2.5f));
        var last = Target(Player.position + new Vector3(10, 0, 0));
        Fire.bomb = 2;
        Fire.penetration = 2;
        Play.Do(Aim(hit.transform.position), "key W 0.02", "wait 1");
        var blasts = Host.SceneObjects.Where(o => o.name == "BombExplode(Clone)").ToArray();
        Assert.Equal(2, blasts.Length);
        foreach (var blast in blasts)
        {
            Assert.Equal(2, blast.GetComponent<BombExplode>().strength);
            Assert.Equal(1.5f, blast.transform.localScale.x);
            Assert.False(blast.GetComponent<SphereCollider>().enabled);
        }
        Assert.Equal(2, hit.health);
        Assert.Equal(2, near.health);
        Assert.Equal(2, last.health);
        Assert.Empty(Host.Errors);
    }

    // Chemist sets knockback 0.2; two loaded slots land two balls while the first push plays.
    [Fact]
    public void C4_KnockbackPushesAlongTheHeadingAndASecondHitRestartsIt()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var enemy = Target(Player.position + new Vector3(6, 0, 0));
        var agent = enemy.GetComponent<NavMeshAgent>();
        var start = enemy.transform.position;
        Fire.knockback = 0.2f;
        Fire.reloadSlots = 2;
        // An enemy ball in flight, which carries no knockback, does not weaken the push.
        EnemyBall(Player.position + new Vector3(-20, 5, 0), Vector3.zero);
        Play.Do(Aim(start), "key W 0.05");
        var heading = Balls().First(b => b.playerShoot).cannonRotation;
        Play.Do("wait 0.6");
        Assert.Equal(1, enemy.health);
        Assert.NotNull(enemy.GetComponent<Knockback>());
        Assert.Equal(ObstacleAvoidanceType.NoObstacleAvoidance, agent.obstacleAvoidanceType);
        Assert.Equal(0.5f, agent.radius);
        Play.Do("wait 1");
        Assert.Null(enemy.GetComponent<Knockback>());
        Assert.Equal(ObstacleAvoidanceType.HighQualityObstacleAvoidance, agent.obstacleAvoidanceType);
        Assert.Equal(2f, agent.radius);
        var moved = enemy.transform.position - start;
        Assert.Equal(1, Vector3.Dot(moved.normalized, heading), 2);
        Assert.InRange(moved.magnitude, 1.8f, 2.4f);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C5_EnemyAISteersAtThePlayerAndTurnsAwayFromWhatItsRaysTouch()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.1");
        var p = Player.position;
        // Sloops sail at the player ahead of them: one with an enemy to its left, one with a rock.
        var byEnemy = Enemy(0, p + new Vector3(0, 0, -25)).transform;
        Target(byEnemy.position + new Vector3(-1.5f, 0, 5.5f));
        var byRock = Enemy(0, p + new Vector3(0, 0, -45)).transform;
        Object.Instantiate(Play.Get<NewMapGenerator>("Map").tiles[0], byRock.position + new Vector3(-3, 0, 6.5f), Quaternion.identity);
        var plain = Enemy(0, p + new Vector3(0, 0, -65)).transform;
        // One facing across the lane, far behind.
        var away = Enemy(0, p + new Vector3(0, 0, -85), 90).transform;
        // And one with an enemy to its right, which turns the other way.
        var byRight = Enemy(0, p + new Vector3(0, 0, -105)).transform;
        Target(byRight.position + new Vector3(1.5f, 0, 5.5f));
        float rockTurn = 0;
        for (int i = 0; i < 20; i++) { Host.Frame(); rockTurn = System.Math.Max(rockTurn, byRock.eulerAngles.y); }
        Assert.InRange(byEnemy.eulerAngles.y, 10, 30);
        Assert.InRange(Mathf.DeltaAngle(0, byRight.eulerAngles.y), -30, -10);
        Assert.InRange(rockTurn, 2, 30);
        Assert.Equal(0, plain.eulerAngles.y, 1);
        Play.Do("wait 3");
        Assert.True(byEnemy && byRock);
        var toPlayer = Player.position - away.position;
        Assert.True(Vector3.Angle(away.forward, toPlayer) < 20);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void C6_NavmeshEnemiesChaseAndThePatrolMovesOnToAnotherWaypoint()
    {
        Play.Scene(1, tut: 0);
        Play.Do("wait 0.5");
        var ram = GameObject.Find("EnemyRamTutorial");
        var chaser = Enemy(2, Player.position + new Vector3(30, 0, -10));
        var gunboat = Enemy(3, Player.position + new Vector3(8, 0, 0), 270);
        // The waypoints are at x, z = ±30; the one nearest the player is (-30, 30), the next (-30, -30).
        var patrol = Enemy(5, new Vector3(-30, 0, 24)).GetComponent<NavMeshAgent>();
        float ramGap = Vector3.Distance(ram.transform.position, Player.position), chaseGap = Vector3.Distance(chaser.transform.position, Player.position);
        Play.Do("wait 2");
        Assert.True(Vector3.Distance(ram.transform.position, Player.position) < ramGap - 5);
        Assert.True(Vector3.Distance(chaser.transform.position, Player.position) < chaseGap);
        Assert.True(Vector3.Angle(chaser.transform.forward, Player.position - chaser.transform.position) < 15);
        // On to (-30, -30).
        Assert.True(patrol.hasPath && patrol.transform.position.z < 22);
        Assert.Equal(-30, patrol.transform.position.x, 2);

        // Within Range the gunboat leaves the navmesh and takes the player's heading; out of it, it follows again.
        Assert.True(gunboat.GetComponent<NavMeshAgent>().isStopped);
        Assert.False(gunboat.GetComponent<Follow>().follow);
        Assert.InRange(Mathf.DeltaAngle(gunboat.transform.eulerAngles.y, Player.eulerAngles.y), -3, 3);
        gunboat.transform.position = Player.position + new Vector3(40, 0, 0);
        Host.Frame();
        Assert.False(gunboat.GetComponent<NavMeshAgent>().isStopped);
        Assert.True(gunboat.GetComponent<Follow>().follow);
        Assert.Empty(Host.Errors);
    }
}
