/*
 * Runs a tower that hides underwater and rises again near the player. Start spawns a SpawnChecker,
 * and while the checker exists Update holds the tower under it, 8 below the player's height. When
 * the checker fires it calls PickLocation, which places a ripple and, after emergeTime, lets
 * Update raise the tower. Once up, the tower uses its flamethrower until the player is beyond
 * submergeDistance, then sinks and spawns a new checker, which starts the cycle again. The emerge,
 * submerge, canShoot and hasLocation flags carry the state between Update and the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerAI : MonoBehaviour
{

    public GameObject player;
    public GameObject rippleMarker;
    public GameObject ripple;
    public GameObject tempRipple;
    public GameObject cannonBall;
    public GameObject spawnChecker;
    GameObject curSpawnChecker;
    public Vector3 newPos;


    public float emergeTime;
    public float submergeTime;
    public bool emerge;
    public bool submerge;
    public bool hasLocation;
    public float submergeDistance = 15f;
    public bool canShoot;
    public float rotationSpeed;
    public LayerMask playerMask;

    public Vector3 startMarker;
    public Vector3 endMarker;
    public float lerpSpeed = 1.0F;
    private float startTime;
    private float journeyLength;
    public float cannonCool = 0.5f;
    public float oCannonCool;
    public GameObject flamethrower;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");

        SpawnSpawnChecker();

        Vector3 lookPos = player.transform.position - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = rotation;

    }

    IEnumerator CanShoot()
    {
        // Shooting starts one second after the tower reaches its raised height.
        yield return new WaitForSeconds(1);
        canShoot = true;
    }


    // Update is called once per frame
    void Update()
    {

        oCannonCool -= Time.deltaTime;
        if (emerge)
        {
            rippleMarker.SetActive(false);
            // The tower moves 4% of the remaining gap each frame, so a 6-unit rise gets within 0.3
            // after about 74 frames and its speed depends on the frame rate.
            transform.position = Vector3.Lerp(transform.position, endMarker, 0.04f);
            if (transform.position.y >= endMarker.y - 0.3f)
            {
                // emerge is cleared in the same frame, so CanShoot starts only once per rise.
                StartCoroutine("CanShoot");
                emerge = false;
            }
        }

        if (submerge)
        {
            canShoot = false;
            // Sinking covers 0.9% of the gap per frame, so the same 6 units take about 330 frames.
            transform.position = Vector3.Lerp(transform.position, startMarker, 0.009f);
            Destroy(tempRipple);
            if (transform.position.y <= startMarker.y + 0.3f)
            {
                canShoot = false;
                submerge = false;
                // The new checker starts the next placement, and the tower stays pinned under it
                // until it finds a spot.
                SpawnSpawnChecker();
            }
        }

        if (canShoot)
        {
            flamethrower.transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
            flamethrower.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = true;

            //Go back to rubberducky mode (submerge) if the player gets farther than the range

            if (Vector3.Distance(player.transform.position, transform.position) > submergeDistance)
            {
                print("out of range");
                submerge = true;
                // Clearing hasLocation lets the next SpawnChecker hand this tower a position.
                hasLocation = false;
                startTime = Time.time;
                journeyLength = Vector3.Distance(endMarker, startMarker);
                emerge = false;
            }
        }
        else
        {
            flamethrower.transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
            flamethrower.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
        }

        //Tower will always look at the player
        Vector3 lookPos = player.transform.position - transform.position;
        // Zeroing y keeps the turn to yaw only, so the tower never tilts toward the player.
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);

        // A destroyed checker compares equal to null in Unity, so the pinning stops once the
        // checker has fired.
        if(curSpawnChecker != null)
        {
            transform.position = new Vector3(curSpawnChecker.transform.position.x, player.transform.position.y - 8, curSpawnChecker.transform.position.z);
        }

    }

    void SpawnSpawnChecker()
    {
        curSpawnChecker = Instantiate(spawnChecker, Vector3.zero, Quaternion.identity);
        curSpawnChecker.GetComponent<SpawnChecker>().spawnRadius = 15f;
        curSpawnChecker.GetComponent<SpawnChecker>().parent = this.gameObject;
    }

    public void PickLocation(Vector3 pos)
    {


        hasLocation = true;
        submerge = false;
        // The marker sits 0.05 above the player's height, at the chosen x and z.
        rippleMarker.transform.position = new Vector3(pos.x, player.transform.position.y + 0.05f, pos.z);

        GameObject waveBubble = Instantiate(ripple, rippleMarker.transform.position, rippleMarker.transform.rotation);
        tempRipple = waveBubble;

        // pos.y comes from the checker, which sits at the player's height. With the player at
        // height 0, the tower rises from -8 to -2.
        startMarker = new Vector3(pos.x, pos.y - 8, pos.z); ;
        endMarker = new Vector3(pos.x, pos.y - 2, pos.z);

        StartCoroutine(WaitforEmerge());

    }


    /// <summary>
    /// Uses the same ellipse as SpawnChecker: x spans ±radius and z spans ±radius/2.
    /// </summary>
    Vector3 RandomSpawnRadius(float radius)
    {
        var angle = Random.Range(0, Mathf.PI * 2);
        float tempz = Mathf.Sin(angle) * radius;
        float tempy = Mathf.Cos(angle) * radius;
        Vector3 spawnCircleLocation = new Vector3(tempz, 0, tempy / 2);
        return spawnCircleLocation;
    }



    IEnumerator WaitforEmerge()
    {
        yield return new WaitForSeconds(emergeTime);

        emerge = true;


        startTime = Time.time;
        journeyLength = Vector3.Distance(startMarker, endMarker);

        Vector3 lookPos = player.transform.position - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = rotation;

    }

    IEnumerator WaitforSubmerge()
    {
        // After submergeTime it starts the same sink as the out-of-range branch in Update.
        yield return new WaitForSeconds(submergeTime);

        emerge = false;
        submerge = true;
        hasLocation = false;

        startTime = Time.time;
        journeyLength = Vector3.Distance(endMarker, startMarker);
    }
}
