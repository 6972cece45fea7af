/*
 * Switches an enemy between NavMesh pursuit and a manual escort mode, depending on its distance to
 * the Player-tagged object. Inside Range, unless avoiding is set, the agent and the Follow
 * component are halted and the ship steers and moves itself. Outside Range, or while avoiding,
 * both are resumed.
 */
#pragma warning disable 0618
using UnityEngine;
using UnityEngine.AI;

public class EnemyShootAI : MonoBehaviour {

	public bool avoiding = false; // Avoiding Obstacle

	NavMeshAgent agent;

	public bool inRange;
	public bool willShoot;
	public bool canShoot = false;

	public bool avoidingRight;
	public bool avoidingLeft;

	public GameObject cannonBall;
	public GameObject portCannon;
	public GameObject starCannon;

	public float fRate;
	float lastShot;

    public LayerMask rayMask;
    public LayerMask enemyMask;
    public LayerMask playerMask;

	public Transform target;
	public float Range = 20f;

	public float rayDistance = 5f;
	public float currentAvoidingSpeed = 60f;
	public float sideRayDistance = 5f;
	public float avoidingPush = 5f;


	public float speed = 4.7f;
	public float rotationSpeed = 2f;

	// Use this for initialization
	void Start () {
		target = GameObject.FindGameObjectWithTag ("Player").transform;

		agent = GetComponent<NavMeshAgent> ();
	}

	// Update is called once per frame.
	void Update () {
        if (Vector3.Distance(transform.position,target.position) <= Range)
		{
			inRange = true;
		}
		else {
			inRange = false;
		}
        
		if(!avoiding && inRange)
		{
			agent.Stop ();
			GetComponent<Follow> ().follow = false;
			// Slerps toward the target's own rotation rather than toward its position, so the ship
			// gradually matches the player's heading and sails alongside.
			transform.rotation = Quaternion.Slerp (transform.rotation, target.transform.rotation, rotationSpeed * Time.deltaTime);
			transform.Translate (Vector3.forward * agent.speed * Time.deltaTime);
		}

        if (avoiding || !inRange)
		{
			agent.Resume ();
			GetComponent<Follow> ().follow = true;
		}
	}

	bool FireRate()
	{
		// True once more than fRate seconds have passed since lastShot: lastShot 3 with fRate 0.5
		// is true only after 3.5.
		if (Time.time > lastShot + fRate) {
			
			return true;
		}
		return false;
	}
}
