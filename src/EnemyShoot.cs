#pragma warning disable 0618
using UnityEngine;
using UnityEngine.AI;

public class EnemyShoot : MonoBehaviour {

    Vector3 player;

    public bool inRange;
    GameObject target;

    // How often each enemy can shoot
    public float cannonCool;

    // Cannon slots
    public Transform pCannon;
    public Transform sCannon;
    public Transform oCannon;

    // Individual cannon cooldown assignment
    private float pCannonCool;
    private float sCannonCool;
    private float oCannonCool;

    // Layermask used to identify player from terrain
    public LayerMask playerMask;

    // Weapon assets
    public GameObject cannonBall;
    public GameObject effect;

    // Shooting meter range
    public float range = 8f;

    public int accuracy = 5;

    // Length of ray used for aim assist
    private float rayDistance = 5f;


    // Use this for initialization
    void Start() {
        // This position is overwritten each Update before it is used.
        player = GameObject.Find("Player").transform.position;
        target = GameObject.FindGameObjectWithTag("Player");
    }

    /// <summary>
    /// Aim Assist coded on a per cannon basis.
    /// While in range of player, enemy ships will face towards them, fetching a new direction vector every frame.
    /// Aim assist is factored into the enemy AI.
    /// </summary>
    void Update() {
        // Creates both forwards and backwards direction forward rays in both left and right offsets
        Vector3 backLeftDirection = -transform.right;
        // Each side direction is turned 15 degrees toward the rear, and the rays are drawn for
        // debugging only.
        backLeftDirection = Quaternion.Euler(0, -15, 0) * backLeftDirection;

        Vector3 backRightDirection = transform.right;
        backRightDirection = Quaternion.Euler(0, 15, 0) * backRightDirection;

        // Debug rays
        Debug.DrawRay(transform.position, backRightDirection * rayDistance, Color.green);
        Debug.DrawRay(transform.position, backLeftDirection * rayDistance, Color.magenta);


        // Makes cannon face the local player object
        player = GameObject.Find("Player").transform.position + Vector3.up * oCannon.position.y; ;
        oCannon.LookAt(player);

        // Determines if the player is in shooting range
        if (Vector3.Distance(transform.position, target.transform.position) <= range) {
            inRange = true;
        } else {
            inRange = false;
        }

        // Gets called when the player is in range, and prevents enemy cannon from spam firing
        if (inRange && oCannonCool < 0) {
            RaycastHit hit;

            // Ensures consistent firing of cannons with no conditions
            if (Physics.Raycast(oCannon.position, player - oCannon.position, out hit, Vector3.Distance(oCannon.transform.position, player))) {

                // If player is in line with the shooting arch, normal fire.
                if (hit.transform.name == "Player") {
                    // Adds offset for shooting missing player
                    player = new Vector3(player.x, player.y, player.z + Random.Range(0, accuracy));

                    oCannon.LookAt(player);
                    Fire(oCannon);
                    oCannonCool = cannonCool;
                }

                // This return skips the cooldown decrement for the frame, so a blocked shot delays
                // the reload by one frame.
                return;
            } else {
                // If player is not in line orZ, shoot randomly to make it apparent they are in the line of fire.
                // Adds offset for shooting missing player
                player = new Vector3(player.x, player.y, player.z + Random.Range(0, accuracy));

                oCannon.LookAt(player);
                Fire(oCannon);
                oCannonCool = cannonCool;
            }
        }

        if (Physics.Raycast(transform.position + transform.up * 0.75f, backLeftDirection, 100, playerMask) && pCannonCool < 0) {
        } else if (Physics.Raycast(transform.position + transform.up * 0.75f, backRightDirection, 100, playerMask) && sCannonCool < 0) {
        }

        // Updates cooldowns
        pCannonCool -= Time.deltaTime;
        sCannonCool -= Time.deltaTime;
        oCannonCool -= Time.deltaTime;
    }

    /// <summary>
    /// Fire function uses interaction with the object pooler to fire cannon balls in a more performant manner.
    /// </summary>
    /// <param name="correct"> Used to identify which cannon is firing, what value to increment our destroyed cannon tracker up by, and where to fire from. </param>
    void Fire(Transform correct) {
        // Each child of the cannon transform is a muzzle and fires one pooled ball.
        foreach (Transform child in correct) {
            // Fires cannonball if it is inactive and ready
            GameObject ball = ObjectPooler.current.GetPooledObject();

            // An empty pool stops the remaining muzzles from firing, but the cooldown is still
            // applied.
            if (ball == null) {
                return;
            }

            ball.transform.position = child.position;
            ball.transform.rotation = child.rotation;

            ball.GetComponent<BOOM>().playerShoot = false;
            ball.GetComponent<BOOM>().cannonRotation = child.forward.normalized;
            ball.GetComponent<BOOM>().source = this.gameObject;
            ball.GetComponent<BOOM>().gravity = 0.65f;

            ball.SetActive(true);
            ball.GetComponent<BOOM>().StartBall();
        }
    }
}
