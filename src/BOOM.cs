/*
 * Drives a reusable cannonball. StartBall arms it for a shot, and LateUpdate moves it along
 * cannonRotation under a growing downward pull. It can optionally home toward a nearby enemy, and
 * it spawns a shrinking splash once it sinks below y = 0.1. Collisions with shields, terrain or
 * other balls, and trigger hits on enemies or the player, end in DestroyBall, which can spawn a
 * bomb blast and deactivates the object instead of destroying it. OnDisable and DestroyBall both
 * call ResetBall, so a ball disabled by any path returns with default scale, speed and flags for
 * its next shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class BOOM : MonoBehaviour
{
    /// <summary>
    /// Passed to PlayerDeath.loseLife when the ball hits the player, and StartBall spawns the
    /// muzzle effect only when it is set.
    /// </summary>
    public GameObject source;
    public float ballSpeed;
    /// <summary>
    /// Lowered by one for each new enemy hit, and a player shot is destroyed at zero or below.
    /// ResetBall sets it to 0, so by default the first enemy takes it from 0 to -1 and ends the
    /// shot.
    /// </summary>
    public int penetration;
    public float knockback;
    public bool ghost;
    public bool oracle;
    /// <summary>
    /// Bomb level. Above zero it swaps in bombTex and becomes the strength of each BombExplode this
    /// ball spawns. It also replaces a player shot's direct TakeDamage with the blast.
    /// </summary>
    public int bomb;
    public Texture ballTex;
    public Texture bombTex;
    /// <summary>
    /// Growth rate of curGravity; at 0 the ball flies level.
    /// </summary>
    public float gravity;
    /// <summary>
    /// Downward step per frame, grown in LateUpdate. With gravity 2 and 0.02 s frames it gains
    /// 0.004 each frame, so after 50 frames (1 s) the ball drops 0.2 units per frame on top of its
    /// forward motion.
    /// </summary>
    float curGravity;
    public GameObject splash;
    /// <summary>
    /// Travel direction. LateUpdate multiplies it by ballSpeed without normalizing, so its length
    /// scales the speed, and it becomes the knockback direction of enemies hit.
    /// </summary>
    public Vector3 cannonRotation;
    public GameObject bombExplode;
    public GameObject effectShoot;
    public GameObject effectPoof;
    /// <summary>
    /// Keeps the first-impact effect to one per shot; ResetBall clears it.
    /// </summary>
    bool poof = false;
    public bool playerShoot;
    /// <summary>
    /// 0 until this dive's splash is spawned, then 1, so each dive makes one splash.
    /// </summary>
    int i = 0;
    GameObject newSplash;
    /// <summary>
    /// Enemy the oracle homing steers toward; kept until it is null or destroyed.
    /// </summary>
    GameObject target;

    /// <summary>
    /// Enemies already hit by this shot, so each is damaged and knocked back once; emptied in
    /// DestroyBall so a reused ball starts fresh.
    /// </summary>
    List<GameObject> hitEnemies = new List<GameObject>();

    int soundcount = 1;


    void Start()
    {
        GameObject player = GameObject.FindWithTag("Player"); ;
    }


    /// <summary>
    /// Arms the ball for a new shot. Callers set cannonRotation, source and any modifiers first,
    /// because this reads them.
    /// </summary>
    public void StartBall()
    {

        // Clearing on both sides of enabling keeps trail points from the ball's last position out
        // of the new shot.
        GetComponent<TrailRenderer>().Clear();

        GetComponent<TrailRenderer>().enabled = true;

        GetComponent<TrailRenderer>().Clear();
        // The fall restarts from zero each shot.
        curGravity = 0f;
        Camera.main.GetComponent<CameraShake>().shakeDuration = 0.1f;
        if (bomb > 0)
        {
            GetComponent<MeshRenderer>().material.SetTexture("_Diffuse", bombTex);
        }
        if (source != null)
        {
            GameObject newEffect = Instantiate(effectShoot, transform.position, Quaternion.identity);
            // Points the muzzle effect 50 units along the firing direction.
            newEffect.transform.LookAt(transform.position + cannonRotation.normalized * 50);
        }
    }


    private void LateUpdate()
    {
        // The growing drop is applied after the forward move below.
        curGravity += gravity * 0.1f * Time.deltaTime;
        transform.position = transform.position + cannonRotation*ballSpeed * Time.deltaTime;
        transform.position += -Vector3.up * curGravity;
        // Homing: find a target first, then turn toward it on later frames.
        if (oracle)
        {
            // Under Unity's object comparison a destroyed target also counts as false, so the
            // search reruns after the target dies.
            if (target == false)
            {
                // 500 only seeds the minimum. The 3-unit check admits only enemies within 3 units,
                // and the nearest of those wins.
                float tempDist = 500;
                foreach (GameObject i in GameObject.FindGameObjectsWithTag("Enemy"))
                {
                    if (Vector3.Distance(transform.position, i.transform.position) < 3 && Vector3.Distance(transform.position, i.transform.position) < tempDist)
                    {
                        tempDist = Vector3.Distance(transform.position, i.transform.position);
                        target = i;
                    }
                }
            }
            else
            {
                // Aims at the target's x and z at the ball's own height, so homing turns the ball
                // only in the horizontal plane.
                Vector3 perfectShot = -(transform.position - new Vector3(target.transform.position.x, transform.position.y, target.transform.position.z)).normalized;
                Debug.DrawRay(transform.position, perfectShot * 10);
                // Turns at most 3 radians per second. A maxMagnitudeDelta of 0 keeps the vector's
                // length, so the speed is unchanged.
                cannonRotation = Vector3.RotateTowards(cannonRotation, perfectShot, 3 * Time.deltaTime, 0f);
            }
        }

        if (transform.position.y <= 0.1f)
        {
            if (i == 0)
            {
                i++;
                newSplash = Instantiate(splash, transform.position, transform.rotation);
                // Splash size follows the ball: a ball of x scale 0.5 keeps the prefab's scale
                // (0.5 × 2 = 1).
                newSplash.transform.localScale = newSplash.transform.localScale * transform.localScale.x * 2;
            }
            if (transform.position.y <= -0.5f)
            {
                Destroy(newSplash);
                // Sinking ends the shot with explode false, so no bomb blast.
                DestroyBall(false);
            } else
            {
                // Shrinks the splash 5% per frame and holds it on the y = 0 plane under the ball.
                newSplash.transform.localScale = newSplash.transform.localScale * 0.95f;
                newSplash.transform.position = new Vector3(transform.position.x,0f,transform.position.z);
            }
        }
    }

    /// <summary>
    /// Ends a shot. A blast spawns only when explode is true and bomb is above zero. The ball is
    /// then deactivated rather than destroyed so it can be fired again.
    /// </summary>
    void DestroyBall(bool explode)
    {
        if (bomb > 0 && explode)
        {
            // The blast takes the ball's bomb level as its strength before the ball clears it.
            GameObject newBombExplode = Instantiate(bombExplode, transform.position, Quaternion.identity);
            newBombExplode.GetComponent<BombExplode>().strength = this.bomb;
            bomb = 0;
            GetComponent<MeshRenderer>().material.SetTexture("_Diffuse", ballTex);
        }

        GetComponent<TrailRenderer>().Clear();

        GetComponent<TrailRenderer>().enabled = false;
        // Lets a reused ball hit the same enemies again.
        hitEnemies.Clear();
        // Deactivating runs OnDisable, which resets the ball before the ResetBall call below.
        gameObject.SetActive(false);
        Destroy(newSplash);
        ResetBall();
    }

    /// <summary>
    /// Any deactivation, including one from another script, returns the ball to defaults.
    /// </summary>
    void OnDisable()
    {
        ResetBall();
    }

    /// <summary>
    /// Restores the default shot: scale 0.5, speed 10, and no penetration, knockback, gravity,
    /// bomb, ghost, oracle or player ownership. cannonRotation, source and curGravity are left as
    /// they are; the shooter sets the first two and StartBall zeroes curGravity.
    /// </summary>
    void ResetBall()
    {
        

        poof = false;
        transform.localScale = Vector3.one*0.5f;
        ghost = false;
        oracle = false;
        ballSpeed = 10f;
        penetration = 0;
        knockback = 0;
        gravity = 0;
        i = 0;
        target = null;
        playerShoot = false;
        GetComponent<MeshRenderer>().material.SetTexture("_Diffuse", ballTex);
        bomb = 0;
    }


    /// <summary>
    /// The three checks below run in turn without returning. Any that matches calls
    /// DestroyBall(true), so a bomb ball leaves its blast.
    /// </summary>
    void OnCollisionEnter(Collision co)
    {
        if (co.collider.CompareTag("Shield"))
        {
            if (playerShoot)
            {
                // A player shot passes through these named shields, and a ghost player shot passes
                // through every shield.
                bool shipShield = co.collider.name == "FrontShield" || co.collider.name == "RightShield" || co.collider.name == "LeftShield";
                if (!shipShield && ghost == false)
                {
                    DestroyBall(true);
                    if (poof == false)
                    {
                        poof = true;
                        Instantiate(effectPoof, transform.position, Quaternion.identity);
                    }
                }
            }
        }
        // Terrain stops every non-ghost ball, and shields stop every enemy shot, ghost or not.
        if (co.collider.CompareTag("Terrain") || (co.collider.CompareTag("Shield") && !playerShoot))
        {
            // True for any shield that reaches here, and for terrain only when the ball is not a
            // ghost.
            if (!co.collider.CompareTag("Terrain") || !ghost)
            {
                DestroyBall(true);
                if (poof == false)
                {
                    poof = true;
                    Instantiate(effectPoof, transform.position, Quaternion.identity);
                }
            }
        }
        if (co.collider.CompareTag("Cannonball") &&  co.collider.GetComponent<BOOM>())
        {
            // Two balls cancel each other unless both are player shots.
            if ( (playerShoot && co.collider.GetComponent<BOOM>().playerShoot) == false)
            {
                DestroyBall(true);
                if (poof == false)
                {
                    poof = true;
                    Instantiate(effectPoof, transform.position, Quaternion.identity);
                }
            }
           
        }
    }

    /// <summary>
    /// Player shots (first branch) count hits, keep to penetration and let bombs do the damage.
    /// Enemy shots (else branch) damage enemies or the player and end on contact.
    /// </summary>
    void OnTriggerEnter(Collider co)
    {
        if (playerShoot == true)
        {
            if (co.CompareTag("Enemy"))
            {
                // Counts every enemy touch, including repeat touches of an enemy already in
                // hitEnemies.
                int totalShotsHit = PlayerPrefs.GetInt("TotalShotsHit");
                PlayerPrefs.SetInt("TotalShotsHit", totalShotsHit + 1);
                if (poof == false)
                {
                    poof = true;
                    Instantiate(effectPoof, transform.position, Quaternion.identity);
                }

                if (co.CompareTag("Enemy"))
                {
                    if (!hitEnemies.Contains(co.gameObject))
                    {
                        Instantiate(effectPoof, transform.position, Quaternion.identity);
                        hitEnemies.Add(co.gameObject);
                        penetration--;
                        // A bomb shot deals no direct damage; the BombExplode spawned below or in
                        // DestroyBall does it instead.
                        if(bomb == 0)
                        {
                            co.GetComponent<EnemyDeath>().TakeDamage();
                        }
                        


                        // Enemies with TowerAI take damage but are never knocked back.
                        if (!co.GetComponent<TowerAI>())
                        {
                            if (co.GetComponent<Knockback>())
                            {
                                co.GetComponent<Knockback>().knockbackDir = cannonRotation;
                                // The force is this ball's knockback, which FIRE2 gives every
                                // player ball.
                                co.GetComponent<Knockback>().force = knockback;
                            }
                            else
                            {
                                // Adds Knockback on the first hit, then sets it the same way as
                                // above.
                                co.gameObject.AddComponent(typeof(Knockback));
                                co.GetComponent<Knockback>().knockbackDir = cannonRotation;
                                co.GetComponent<Knockback>().force = knockback;
                            }

                            co.GetComponent<EnemyDeath>().isKnocked = true;
                            // Started by name, so EnemyDeath needs a coroutine method called
                            // knockReset.
                            co.GetComponent<EnemyDeath>().StartCoroutine("knockReset");

                        }
                    }

                    // Runs on every enemy touch. With penetration 2, the first enemy leaves 1 and
                    // a bomb ball drops a blast there. The second leaves 0, and DestroyBall(true)
                    // spawns the last blast.
                    if (penetration <= 0)
                    {
                        DestroyBall(true);
                    }
                    else if (bomb > 0)
                    {
                        Instantiate(bombExplode, transform.position, Quaternion.identity).GetComponent<BombExplode>().strength = bomb;
                    }
                }
               


            }

        }


        else if (co.CompareTag("Enemy") || co.CompareTag("Player"))
        {

            if (poof == false)
            {
                poof = true;
                Instantiate(effectPoof, transform.position, Quaternion.identity);
            }



            // Enemy shots also damage and knock back enemies, then end on the first one whatever
            // penetration remains.
            if (co.CompareTag("Enemy"))
            {
                if (!hitEnemies.Contains(co.gameObject))
                {
                    Instantiate(effectPoof, transform.position, Quaternion.identity);
                    hitEnemies.Add(co.gameObject);
                    penetration--;
                    co.GetComponent<EnemyDeath>().TakeDamage();

                    if (!co.GetComponent<TowerAI>())
                    {
                        if(co.GetComponent<Knockback>())
                        {
                            co.GetComponent<Knockback>().knockbackDir = cannonRotation;
                            co.GetComponent<Knockback>().force = knockback;
                        }
                        else
                        {
                            co.gameObject.AddComponent(typeof(Knockback));
                            co.GetComponent<Knockback>().knockbackDir = cannonRotation;
                            co.GetComponent<Knockback>().force = knockback;
                        }
                        
                        co.GetComponent<EnemyDeath>().isKnocked = true;
                        co.GetComponent<EnemyDeath>().StartCoroutine("knockReset");
                        
                    }
                }

                DestroyBall(true);
                    
            }


            if (co.CompareTag("Player"))
            {
                // The ball's source goes with the hit to loseLife.
                co.GetComponent<PlayerDeath>().loseLife(source);
                DestroyBall(true);
            }


        }
    }
}
