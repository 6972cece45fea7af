/*
 * Keeps island groups appearing around the moving player and hides the ones that are far away.
 * Start places a first set 15 to 100 units out, and the two timer coroutines then run in loops:
 * one adds a group 50 to 100 units away every scarcity seconds, and one turns groups on or off by
 * their distance from the player every hideTimer seconds. Update restarts each coroutine only when
 * its flag has been set back, so only one copy of each runs at a time. Groups must be at least
 * density apart and are kept in islandGroups for both jobs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandManager : MonoBehaviour
{
    private GameObject player;
    public GameObject islandGroup;
    public float density;
    public float scarcity;
    public float hideTimer;

    private List<GameObject> islandGroups = new List<GameObject>();
    private bool newIslandGroup = true;
    private bool hideIslandGroup = true;

    void Start() {
        player = GameObject.FindGameObjectWithTag("Player");

        // The loop runs while i is below 10 minus scarcity: scarcity 3 gives 7 groups, 2.5 gives
        // 8, and 10 or more gives none.
        for(int i = 0; i < 10 - scarcity; i++) { 
            PlaceIslandGroup(15);
        }
    }

    void Update()
    {
        if (newIslandGroup) {
            StartCoroutine("IslandTimer");
            newIslandGroup = false;
        }

        if (hideIslandGroup) {
            StartCoroutine("HideTimer");
            hideIslandGroup = false;
        }
    }

    private IEnumerator IslandTimer() {
        // The group is placed before the wait, so one appears as soon as the coroutine starts.
        PlaceIslandGroup(50);
        yield return new WaitForSeconds(scarcity);
        newIslandGroup = true;
    }

    private void PlaceIslandGroup(float min) {
        Vector3 pos = Vector3.zero;
        bool valid = false;
        int tryy = 0;
        bool outOfZone = false;
        // Gives up after 6 random spots that are too close to existing groups, and no group is
        // added that time.
        while (!valid) {
            // With a float min, the float overload is used, so the distance is any value from min
            // to 100.
            pos = RandomSpawnRadius(Random.Range(min, 100));
            valid = true;
            foreach (GameObject islandGroup in islandGroups) {
                if ((pos - islandGroup.transform.position).magnitude < density)
                    valid = false;
            }

            tryy++;
            if (tryy > 5) {
                outOfZone = true;
                break;
            }
        }

        if (!outOfZone) {
            GameObject group = Instantiate(islandGroup, pos, Quaternion.identity);
            group.transform.localScale *= Random.Range(0.8f, 1.5f);
            group.transform.parent = transform;

            islandGroups.Add(group);
        }
    }

    public Vector3 RandomSpawnRadius(float radius) {
        float randAngle = Random.Range(0f, Mathf.PI * 2);
        float radiusX = Mathf.Sin(randAngle) * radius;
        float radiusZ = Mathf.Cos(randAngle) * radius;

        // The angle is measured around the player's current position, and y is fixed at 0.2 rather
        // than following the player.
        return new Vector3(radiusX + player.transform.position.x, 0.2f, radiusZ + player.transform.position.z);
    }

    private IEnumerator HideTimer() {
        foreach(GameObject group in islandGroups) {
            // Goes through every group, including hidden ones, so a group shows again once the
            // player is within 75 units of it.
            if ((group.transform.position - player.transform.position).magnitude > 75)
                group.SetActive(false);
            else
                group.SetActive(true);
        }
        yield return new WaitForSeconds(hideTimer);
        hideIslandGroup = true;

    }
}
