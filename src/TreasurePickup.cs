/*
 * Each frame, every pickup in DropManager's list that is within grabRange of this object gets one
 * hook. The hook is spawned at PickupHookSpawn with the pickup as its target and the pickup's tag
 * as its type.
 */
using System.Collections.Generic;
using UnityEngine; 


public class TreasurePickup : MonoBehaviour
{
    public float grabRange;
    DropManager dropManager;
    List<GameObject> IgnoreList = new List<GameObject>();
    public GameObject hook;
    void Start()
    {
        dropManager = GameObject.Find("Managers").GetComponent<DropManager>();
    }


    void Update()
    {
        foreach (GameObject item in dropManager.pickups)
        {
            if (Vector3.Distance(transform.position, item.transform.position) < grabRange && !IgnoreList.Contains(item))
            {
                MakeHook(item, item.tag);

                // Listing the pickup stops later frames from sending a second hook while it stays
                // in range.
                IgnoreList.Add(item);
            }
        }
    }
    void MakeHook(GameObject pickup, string type)
    {
        GameObject hookObject = Instantiate(hook, GameObject.Find("PickupHookSpawn").transform.position, Quaternion.identity);
        hookObject.GetComponent<PickupHookMove>().target = pickup;
        hookObject.GetComponent<PickupHookMove>().type = type;
    }
}
