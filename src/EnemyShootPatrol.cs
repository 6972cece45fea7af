/*
 * Keeps a NavMesh agent moving among the AIWaypoint-tagged objects, heading for the waypoint
 * nearest the player. A new target is chosen when the agent has no path or is within 5 units of
 * its destination. FindPath runs a second search that skips lastPoint, so the same waypoint is not
 * picked twice in a row.
 */
#pragma warning disable 0618
using UnityEngine;
using UnityEngine.AI;

public class EnemyShootPatrol : MonoBehaviour {

    public GameObject[] waypoints;
    NavMeshAgent agent;

    GameObject player;
    GameObject lastPoint;

	// Use this for initialization
	void Start () {
        player = GameObject.Find("Player");
        waypoints = GameObject.FindGameObjectsWithTag("AIWaypoint");

        agent = GetComponent<NavMeshAgent>();
	}

	// Update is called once per frame
	void Update () {
        if(!agent.hasPath)
        {
            FindPath();
        }

        if(agent.remainingDistance < 5f)
        {
            FindPath();
        }
	}

    void FindPath()
    {
        // Only waypoints under 100 units from the player can win, and if none do, waypoints[0] is
        // used. An empty waypoints array throws on the next line.
        float closest = 100f;
        GameObject moveToPoint = waypoints[0];

        foreach (GameObject g in waypoints)
        {
            if (Vector3.Distance(g.transform.position, player.transform.position) < closest)
            {
                closest = Vector3.Distance(g.transform.position, player.transform.position);
                moveToPoint = g;
            }
        }

        // If the nearest waypoint is still lastPoint, for example A at 10 units and B at 20 with A
        // just reached, the else branch sends the agent to B.
        if (moveToPoint != lastPoint)
        {
            agent.SetDestination(moveToPoint.transform.position);

            lastPoint = moveToPoint;
        }
        else
        {
            // The second search starts afresh and sends the agent to the nearest other waypoint.
            moveToPoint = waypoints[0];
            closest = 100f;

            foreach (GameObject g in waypoints)
            {
                if (g != lastPoint && Vector3.Distance(g.transform.position, player.transform.position) < closest)
                {
                    closest = Vector3.Distance(g.transform.position, player.transform.position);
                    moveToPoint = g;
                }
            }

            agent.SetDestination(moveToPoint.transform.position);
            lastPoint = moveToPoint;
        }
    }
}
