using UnityEngine;
using UnityEngine.AI;

public class EnemyRamAI : MonoBehaviour {
    NavMeshAgent agent;

    public GameObject player;

	// Use this for initialization
	void Start () {
        // The player is looked up by the exact name "Player". If it is missing, Update throws on
        // every frame.
        player = GameObject.Find("Player");
        agent = gameObject.GetComponent<NavMeshAgent>();
	}
	
	// Update is called once per frame
	void Update () {
        // The destination is reset every frame, so the ship always steers at the player's current
        // position.
        agent.SetDestination(player.transform.position);
	}
}
