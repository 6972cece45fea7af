/*
 * Flattens whatever island stands between the camera and the player, then lets it grow back once
 * it is clear. On each frame, one ray along the camera's forward axis, no longer than the distance
 * from camera to player, finds a blocker, and that hit's first child is flattened toward a z scale
 * of 0.1. Islands flattened earlier but no longer hit ease back toward 1 and stop being tracked
 * above 0.95. The list of current blockers is emptied every frame, so it only ever holds this
 * frame's hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandHider : MonoBehaviour
{
    public LayerMask rayMask;
    public List<GameObject> blockingList = new List<GameObject>();
    public List<GameObject> islandList = new List<GameObject>();
    public List<GameObject> removeList = new List<GameObject>();
    private float flattenSpeed = 0.3f;

    


    void Update()
    {
        RaycastHit hit;
        if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, (Camera.main.transform.position - GameObject.FindGameObjectWithTag("Player").transform.position).magnitude, rayMask)){
            // The first child is what gets scaled, so every object on rayMask must have at least
            // one child.
            if (!blockingList.Contains(hit.transform.GetChild(0).gameObject)) {
                blockingList.Add(hit.transform.GetChild(0).gameObject);
            }
        }
        foreach(GameObject blocker in blockingList) {
            if (!islandList.Contains(blocker)) {
                islandList.Add(blocker);
            }
            // Each frame closes 30% of the gap: a z scale of 1 becomes 0.73, then about 0.54. The
            // x and y scales are forced to 1.
            blocker.transform.localScale = new Vector3(1, 1, Mathf.Lerp(blocker.transform.localScale.z, 0.1f, flattenSpeed));

        }
        foreach(GameObject island in islandList) {
            if(!blockingList.Contains(island)){
                island.transform.localScale = new Vector3(1, 1, Mathf.Lerp(island.transform.localScale.z, 1f, flattenSpeed));
                // Growing back from 0.1 gives 0.37, then about 0.56, 0.69, 0.79, 0.85, 0.89, 0.93
                // and 0.95, so several clear frames are needed before the island stops being
                // tracked.
                if(island.transform.localScale.z > 0.95f) {
                    removeList.Add(island);
                }
            }
        }

        // Removal is held back until after the loop above, because changing islandList while going
        // through it with foreach would throw.
        foreach(GameObject remove in removeList) {
            islandList.Remove(remove);
        }
        removeList.Clear();

        blockingList.Clear();
    }
}
