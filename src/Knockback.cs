using UnityEngine;
using UnityEngine.AI;

public class Knockback : MonoBehaviour
{
    public Vector3 knockbackDir;
    public float force;
    private float prevRad;
    private float drag = 0.9f;

    void Start()
    {
        
    }

    private void Awake() {
        // Needs an active object named "cannonball(Clone)" when this is added; the ball that adds
        // this then sets force to its own knockback.
        force = GameObject.Find("cannonball(Clone)").GetComponent<BOOM>().knockback;
        // Avoidance is off and the radius small while the push plays, then restored once it ends.
        GetComponent<NavMeshAgent>().obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
        GetComponent<NavMeshAgent>().radius = 0.5f;
    }

    private void FixedUpdate() {
        
        transform.position += knockbackDir * force;
        // Each physics step moves force×dir and keeps 90% of force; this component removes itself
        // below 0.02.
        force *= drag;
        if (force < 0.02f) {
            GetComponent<NavMeshAgent>().obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
            GetComponent<NavMeshAgent>().radius = 2f;
            Destroy(this);
        }
    }
}
