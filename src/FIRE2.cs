#pragma warning disable 0618
using UnityEngine;
using UnityEngine.UI;

public class FIRE2 : MonoBehaviour {
	
	// Fire conditions
    
	private bool canShoot;

    [Header("Cannon setup")]
    // Number of simultanous shots
    public int reloadSlots = 1;

    // Two projectiles at once?
    public bool twinShot = false;

    // Ball attribute conditions
    public bool ghost;
    public bool oracle;
    public int bomb;

    // Ball attributes
    public float ballSize;
    public float gravity;
    public float ballSpeed;

    public int penetration;
    public float knockback;
    
    // Cooldown intervals
    public float cannonCool; // Port and starboard cannon Array:
    public float cannonBuffer;
    public float oCannonBuffer;

    // Targeting
    public bool swipeShoot = true;

    // Cooldown trackers
    public float[] oCannonCool = new float[3];

    // Effect for instantiate
    public Transform oCannon;
    public GameObject effect;
    public GameObject player;

    public float playerRotation;
    InputManager im;

    void Start () {
        // These override any Inspector values each time the scene starts.
        penetration = 1;

        ballSpeed = 10;

        knockback = 0;

        im = GameObject.Find("Managers").GetComponent<InputManager>();
        player = GameObject.Find("Player");
	}

    /// <summary>
    /// Ship fire function, ensures the player does not fire while a prompt is being used to, prevents destroyed cannons from firing,
    /// and allows players to be able to simultaneously shoot + aim with the movement field. Also has computer support! (Testing var though) :)
    /// </summary>
    public void Update () {
        CheckShoot();

        // Mobile support swipe shoot.
        if (swipeShoot) {
            // Only the first two touches count as a shooting finger.
            if (im.shootTouchID < 2) {
                // Only above a certain speed threshold will the cannon shoot, this math checks the 
                if (im.shootTouch.deltaPosition.magnitude > 50 && canShoot && im.shootPositions.Count > 2) {

                    // Gets direction vector to shoot towards
                    Vector3 directVec = transform.position + im.ShootDirection() * 50 + Vector3.up * oCannon.position.y;

                    // Rotates cannon towards vector direction
                    oCannon.LookAt(directVec);

                    // Fire function passing in gameobject
                    Fire(oCannon);

                    // If the cannon is able to fire in both directions, a second shot fires in the opposite direction
                    if (twinShot) {
                        oCannon.Rotate(0, 180, 0);
                        Fire(oCannon);
                    }

                    // New cooldown time for the fired cannon gets set for the lowest cooldown integer the function returns
                    oCannonBuffer = cannonBuffer;
                    oCannonCool[CheckLowestCooldown()] = cannonCool;
                }
            }
        }

        // Gets the last finger position when player lets of the release button & its in shooting mode
        // Mobile stuff goes here
        else if (im.shootTouchID < 2 && canShoot) {
            // In tap mode the shot goes toward the last recorded shoot position when canShoot is
            // set.
            oCannon.LookAt(im.shootPositions[im.shootPositions.Count - 1] + Vector3.up * oCannon.position.y);

            // Fire function passing in gameobject
            Fire(oCannon);

            // If the cannon is able to fire in both directions, a second shot fires in the opposite direction
            if (twinShot) {
                // The cannon is left facing backwards after a twin shot. The next LookAt resets
                // it.
                oCannon.Rotate(0, 180, 0);
                Fire(oCannon);
            }

            // New cooldown time for the fired cannon gets set for the lowest cooldown integer the function returns
            oCannonBuffer = cannonBuffer;
            oCannonCool[CheckLowestCooldown()] = cannonCool;
        }

        // Desktop version shoot dump, will be deprecated eventually
        if (Input.GetKey(KeyCode.W) && canShoot) {
            // Gets game world position of where the mouse is pointed when pressed.
            Plane plane = new Plane(Vector3.up, transform.position);
            Vector3 point = Vector3.zero;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            float distance = 0f;
            if (plane.Raycast(ray, out distance)) {
                point = ray.GetPoint(distance);
            }

            Vector3 drawPoint = point + Vector3.up * oCannon.position.y;

            // Rotates cannon towards mouse position world coordinates
            oCannon.LookAt(drawPoint);

            // Fires cannon at said position
            Fire(oCannon);

            // If the cannon is able to fire in both directions, a second shot fires in the opposite direction
            if (twinShot) {
                oCannon.Rotate(0, 180, 0);
                Fire(oCannon);
            }

            // New cooldown time for the fired cannon gets set for the lowest cooldown integer the function returns
            oCannonBuffer = cannonBuffer;
            oCannonCool[CheckLowestCooldown()] = cannonCool;
        }
    }

    /// <summary>
    /// Basic reloading functionality that counts down the loading timer for each cannon array value & the individual cooldown variables.
    /// <para> Used to prevent reloading times tampering with the rate of fire. </para>
    /// </summary>
    private void CheckShoot() {
        // Mobile buffer check for ability to fire
        canShoot = false;

        // Port and starboard cannon buffer management
        if (oCannonBuffer >= 0) {
            oCannonBuffer -= Time.deltaTime;
        }

        // Sets condition to true when the buffer reaches 0 and a slot is loaded
        if (oCannonBuffer < 0 && oCannonCool[CheckLowestCooldown()] < 0) {
            canShoot = true;
        }


        // Oracle cannon buffer management
        for (int i = 0; i < reloadSlots; i++) {

            if (oCannonCool[i] >= 0) {
                oCannonCool[i] -= Time.deltaTime;
            }

            if (oCannonCool[i] < 0 && oCannonBuffer < 0.8f) {
                canShoot = true;
            }
        }
    }

    /// <summary>
    /// Goes through array of available cannons in the slot array to fetch next closest reloaded cannon.
    /// </summary>
    /// <returns> The integer for the array index slot for the now fired up cannon. </returns>
    private int CheckLowestCooldown() {
        int lowestIndex = 0;
        // Starting at 0 means only a slot already below zero can be picked. With none, slot 0 is
        // reset.
        float lowestAmount = 0;

        // Assigns the highest first value for a comparison
        for (int i = 0; i < reloadSlots; i++) {
            if (oCannonCool[i] < lowestAmount) {
                lowestAmount = oCannonCool[i];
                lowestIndex = i;
            }
        }

        return lowestIndex;
    }

    /// <summary>
    /// Fire function uses interaction with the object pooler to fire cannon balls in a more performant manner. 
    /// Applies the passed in attribute when fired.
    /// </summary>
    /// <param name="correct"> Used to identify which cannon is firing, what value to increment our destroyed cannon tracker up by, and where to fire from. </param>
    void Fire(Transform correct) {

        // Add shot taken
        int total = PlayerPrefs.GetInt("TotalShots");
        // A shot is counted once per call, even when twin shots call this twice or no ball fires.
        PlayerPrefs.SetInt("TotalShots", total + 1);

        foreach (Transform child in correct) {
            // Inactive muzzles, such as destroyed cannons, are skipped.
            if (child.gameObject.activeSelf) {
                // Fires cannonball if it is inactive and ready
                GameObject ball = ObjectPooler.current.GetPooledObject();

                if (ball == null) {
                    return;
                }

                ball.transform.position = child.position;
                ball.transform.rotation = child.rotation;

                ball.transform.localScale = Vector3.one * ballSize;

                ball.GetComponent<BOOM>().ghost = ghost;
                ball.GetComponent<BOOM>().ballSpeed = ballSpeed;
                ball.GetComponent<BOOM>().knockback = knockback;

                ball.GetComponent<BOOM>().penetration = penetration;

                ball.GetComponent<BOOM>().bomb = bomb;
                ball.GetComponent<BOOM>().oracle = oracle;

                ball.GetComponent<BOOM>().gravity = gravity;

                ball.GetComponent<BOOM>().playerShoot = true;
                ball.GetComponent<BOOM>().cannonRotation = child.forward.normalized;
                ball.GetComponent<BOOM>().source = this.gameObject;

                ball.SetActive(true);
                ball.GetComponent<BOOM>().StartBall();

                // Each muzzle needs a first child with CannonEffectController, or this throws.
                child.GetChild(0).GetComponent<CannonEffectController>().ResetCannon();
            }
        }
    }


}
