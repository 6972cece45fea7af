#pragma warning disable 0618
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Follow : MonoBehaviour {

    public bool follow = true;

    public GameObject player;

    NavMeshAgent agent;
    /// <summary>
    /// These are partial paths computed each step, and only the first is used before the rest are
    /// recomputed.
    /// </summary>
    List<NavMeshPath> path = new List<NavMeshPath>();

    public bool hover;

    /// <summary>
    /// Grabs the navmesh agent, and sets gameobject reference to the player.
    /// </summary>
    void Start () {
        agent = GetComponent<NavMeshAgent>();
        player = GameObject.Find("Player");
	}

    /// <summary>
    /// Creates multiple navmesh paths allowing for a circular turning radius on the agent
    /// </summary>
    /// <param name="targetPosition"> Position of the player. </param>
    private void CalculateSlerpPath(Vector3 targetPosition) {
        // Stop agent from calculating if target position is indifferent from self distance
        if (Vector3.Distance(targetPosition, transform.position) <= agent.stoppingDistance) {
            return;
        }

        // Virtual GO
        GameObject virtualGameObject = new GameObject();
        virtualGameObject.transform.position = transform.position;
        virtualGameObject.transform.rotation = transform.rotation;

        path.Clear();

        int maxIterationCount = 0;
        float angle = 0.0f;

        do {
            Vector3 vectorToTarget = (targetPosition - virtualGameObject.transform.position);

            // Measure angle between vector pointing to target and player forward
            angle = Vector3.Angle(vectorToTarget, virtualGameObject.transform.forward);

            // New agent path to calculate
            NavMeshPath tempPath = new NavMeshPath();

            // Y is flattened after the angle is measured, so height differences can keep the angle
            // above 5 for longer.
            vectorToTarget.y = 0;

            // Rotate virtual GO towards our target by a controllable proportion
            virtualGameObject.transform.rotation = Quaternion.Slerp(
                virtualGameObject.transform.rotation, Quaternion.LookRotation(vectorToTarget), Time.deltaTime * agent.angularSpeed
            );

            // Calculate path to the new position vector
            NavMesh.CalculatePath(
                virtualGameObject.transform.position, targetPosition, NavMesh.AllAreas, tempPath
            );

            // Add portion of path to global path used by agent
            path.Add(tempPath);

            maxIterationCount++;
        }
        while (angle > 5 && maxIterationCount < 500);

        // Destroy our virtual agent position check gameobject
        Destroy(virtualGameObject);
    }

    // For boats, updates every frame because of sensitivity
    void FixedUpdate() {
        if (follow) {
            // Checks for new paths
            CalculateSlerpPath(player.transform.position);

            if (path.Count > 0) {
                // Only the first computed path is applied, and it is recalculated every physics
                // step.
                agent.SetPath(path[0]);
                path.RemoveAt(0);
            }
        }
    }
}
