/*
 * Spawns drops. ChooseDrop rolls a chance per call and places a random prefab from drops, and Drop
 * sends a DropChecker to find a spot for treasure.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropManager : MonoBehaviour
{
    public GameObject chosenDrop;
    public GameObject dropChecker;

    public GameObject[] drops;
    public GameObject treasure;
    public int dropRate = 1;

    public List<GameObject> pickups = new List<GameObject>();


    public void ChooseDrop(Vector3 pos)
    {
        

        // Integer Random.Range excludes the top, so the roll is 1 to 100 and dropRate is a
        // percent: 1 gives 1%, and 100 or more always drops.
        if (Random.Range(1, 101) <= dropRate)
        {
            int dropNum = Random.Range(0, drops.Length);
            chosenDrop = drops[dropNum];

            // Turned -90° on x relative to this manager's own rotation.
            GameObject currentDrop = Instantiate(chosenDrop, pos, Quaternion.Euler(new Vector3(transform.eulerAngles.x - 90, transform.eulerAngles.y, transform.eulerAngles.z)));
            pickups.Add(currentDrop);
        }

    }

    public void Drop()
    {
        // Placed at the origin; DropChecker moves itself near the player in its Awake.
        GameObject tempDropChecker = Instantiate(dropChecker, Vector3.zero, Quaternion.identity);
        tempDropChecker.GetComponent<DropChecker>().drop = treasure;
    }

}
