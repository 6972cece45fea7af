/*
 * Keeps the tower AI's fields and placement methods, but only acts through Start, whose coroutine
 * turns on the flamethrower's collider and particles four seconds in. Update is empty, so the
 * emerge and submerge flags that PickLocation and its coroutines set move nothing in this class.
 * PickLocation still places the ripple and works out the rise markers, and after emergeTime the
 * tower turns toward the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrailerTowerAI : MonoBehaviour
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
        StartCoroutine("CanShoot");
    }

    IEnumerator CanShoot()
    {
        yield return new WaitForSeconds(4);
        // The flamethrower's first child must hold the BoxCollider and its second child the
        // ParticleSystem.
        flamethrower.transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
        flamethrower.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = true;
    }


    // Update is called once per frame
    void Update()
    {



    }

    void SpawnSpawnChecker()
    {
        // The checker starts at the origin with a radius of 15, and its own Start then moves it
        // near the player.
        curSpawnChecker = Instantiate(spawnChecker, Vector3.zero, Quaternion.identity);
        curSpawnChecker.GetComponent<SpawnChecker>().spawnRadius = 15f;
        curSpawnChecker.GetComponent<SpawnChecker>().parent = this.gameObject;
    }

    public void PickLocation(Vector3 pos)
    {
        print("picklocation");

        hasLocation = true;
        submerge = false;
        // The marker sits 0.05 above the player's height, at the chosen x and z.
        rippleMarker.transform.position = new Vector3(pos.x, player.transform.position.y + 0.05f, pos.z);

        GameObject waveBubble = Instantiate(ripple, rippleMarker.transform.position, rippleMarker.transform.rotation);
        tempRipple = waveBubble;

        // The markers lie 8 and 2 below pos.y, so at pos.y 0 they are -8 and -2.
        startMarker = new Vector3(pos.x, pos.y - 8, pos.z); ;
        endMarker = new Vector3(pos.x, pos.y - 2, pos.z);

        StartCoroutine(WaitforEmerge());

    }


    Vector3 RandomSpawnRadius(float radius)
    {
        // With radius 15 the point lies within ±15 in x and ±7.5 in z.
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

        // Zeroing y keeps the turn to yaw only.
        Vector3 lookPos = player.transform.position - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = rotation;

    }

    IEnumerator WaitforSubmerge()
    {
        yield return new WaitForSeconds(submergeTime);

        // After submergeTime the flags switch to sinking and hasLocation is cleared.
        emerge = false;
        submerge = true;
        hasLocation = false;

        startTime = Time.time;
        journeyLength = Vector3.Distance(endMarker, startMarker);
    }
}
