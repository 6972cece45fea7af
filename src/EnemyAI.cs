/*
 * Steers an enemy toward the Player-tagged object: while neither avoid flag is set it turns toward
 * the player, and it always moves forward at speed. AvoidTerrain then AvoidEnemy cast angled rays
 * against rayMask and enemyMask and turn away from whichever side hits. A side's ray is skipped
 * while the other side's flag is set, so one frame's turns go one way. AvoidEnemy's ±30° rays
 * write both flags last, so they decide whether homing runs next frame.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    bool crashing = false;
    bool rightRayTouch = false;
    bool leftRayTouch = false;
    /// <summary>
    /// Read by Update; while either is set the enemy stops turning toward the player.
    /// </summary>
    public bool avoidingRight = false;
    public bool avoidingLeft = false;


    public LayerMask rayMask;

    public LayerMask enemyMask;

    public Transform target;
    public float rayDistance = 5;
    /// <summary>
    /// Degrees per second for each ray that hits. At 60 and 0.02 s per frame one hit turns 1.2°; a
    /// 15° and a 30° hit on the same side turn 2.4°.
    /// </summary>
    public float currentAvoidingSpeed = 60;

    public float sideRayDistance = 5;
    public float avoidingPush = 5;
    public float speed = 4.7f;
    public float rotationSpeed = 2f;

    
    

    // Use this for initialization
    void Start ()
    {
        // The target is found once, at Start.
        target = GameObject.FindGameObjectWithTag("Player").transform;
    }
    
    // Update is called once per frame
    void Update ()
    {
        if(avoidingLeft == false && avoidingRight == false)
        {
            // Slerp with t = rotationSpeed × deltaTime: at 2 and 0.02 s it covers 4% of the
            // remaining angle each frame, so the turn eases as it lines up.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), rotationSpeed * Time.deltaTime);
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        } else
        {
            // Keeps moving while avoiding, so the avoid turns steer it away.
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
        }

        // Terrain runs first; its flags feed AvoidEnemy's first checks.
        AvoidTerrain();
        AvoidEnemy();

    }
    
    void AvoidEnemy()
    {
        crashing = false;



        Vector3 fwd = transform.forward;

        if (Physics.Raycast(transform.position, fwd, rayDistance + 5, rayMask))
        {

        }




        Vector3 right = transform.forward;
        // Forward rotated 15° about y, to the right seen from above; left uses -15°.
        right = Quaternion.Euler(0f, 15, 0f) * right;

        Vector3 left = transform.forward;
        left = Quaternion.Euler(0f, -15, 0f) * left;

        Debug.DrawRay(transform.position, right * rayDistance, Color.red);
        Debug.DrawRay(transform.position, left * rayDistance, Color.red);

        rightRayTouch = false;
        leftRayTouch = false;
        

        Debug.DrawRay(transform.position, right.normalized);
        // avoidingLeft here is the value AvoidTerrain left this frame.
        if (Physics.Raycast(transform.position, right, rayDistance, enemyMask) && !avoidingLeft)
        {
            Debug.DrawRay(transform.position, right.normalized * rayDistance);
            rightRayTouch = true;
            avoidingRight = true;
            transform.Rotate(Vector3.up, -currentAvoidingSpeed * Time.deltaTime);
            crashing = true;
        }
        else
        {
            avoidingRight = false;
        }

        // avoidingRight was just set by the right ray, so a right hit skips this check and clears
        // avoidingLeft.
        if (Physics.Raycast(transform.position, left, rayDistance, enemyMask) && !avoidingRight)
        {
            Debug.DrawRay(transform.position, left.normalized * rayDistance);
            leftRayTouch = true;
            // Rotating around -up by a negative angle turns right, away from what the left ray
            // touches; the right branch turns left.
            transform.Rotate(-Vector3.up, -currentAvoidingSpeed * Time.deltaTime);
            avoidingLeft = true;
            crashing = true;
            
        }
        else
        {
            avoidingLeft = false;
        }

        Vector3 rightAngle = transform.forward;
        // Wider ±30° rays after the 15° ones; a same-side hit on both turns twice as far.
        rightAngle = Quaternion.Euler(0f, 30, 0f) * rightAngle;

        Vector3 leftAngle = transform.forward;
        leftAngle = Quaternion.Euler(0f, -30, 0f) * leftAngle;

        Debug.DrawRay(transform.position, rightAngle * rayDistance, Color.blue);
        Debug.DrawRay(transform.position, leftAngle * rayDistance, Color.blue);

        // These two checks rewrite both flags, so the flags after AvoidEnemy depend only on the
        // ±30° rays.
        if (Physics.Raycast(transform.position, rightAngle, rayDistance, enemyMask) && !avoidingLeft)
        {
            Debug.DrawRay(transform.position, rightAngle.normalized * rayDistance);
            rightRayTouch = true;
            avoidingRight = true;
            transform.Rotate(Vector3.up, -currentAvoidingSpeed * Time.deltaTime);
            crashing = true;
        }
        else
        {
            avoidingRight = false;
        }

        if (Physics.Raycast(transform.position, leftAngle, rayDistance, enemyMask) && !avoidingRight)
        {
            Debug.DrawRay(transform.position, leftAngle.normalized * rayDistance);
            leftRayTouch = true;
            transform.Rotate(-Vector3.up, -currentAvoidingSpeed * Time.deltaTime);
            avoidingLeft = true;
            crashing = true;

        }
        else
        {
            avoidingLeft = false;
        }

    }

    void AvoidTerrain()
    {
        // Same 15° ray pair as AvoidEnemy, but against rayMask and without the 30° rays.
        crashing = false;



        Vector3 fwd = transform.forward;

        if (Physics.Raycast(transform.position, fwd, rayDistance + 5, rayMask))
        {
            float angel = Random.Range(1, 2);
           
        }
        
        


        Vector3 right = transform.forward;
        right = Quaternion.Euler(0f, 15, 0f) * right;

        Vector3 left = transform.forward;
        left = Quaternion.Euler(0f, -15, 0f) * left;

        Debug.DrawRay(transform.position, right * rayDistance, Color.red);
        Debug.DrawRay(transform.position, left * rayDistance, Color.blue);

        rightRayTouch = false;
        leftRayTouch = false;



        Debug.DrawRay(transform.position, right.normalized);
        // avoidingLeft here still holds the value AvoidEnemy left last frame.
        if (Physics.Raycast(transform.position, right, rayDistance, rayMask) && !avoidingLeft)
        {
            Debug.DrawRay(transform.position, right.normalized * rayDistance);
            rightRayTouch = true;
            avoidingRight = true;
            transform.Rotate(Vector3.up, -currentAvoidingSpeed * Time.deltaTime);
            crashing = true;
        }
        else
        {
            avoidingRight = false;
        }

        if (Physics.Raycast(transform.position, left, rayDistance, rayMask) && !avoidingRight)
        {
            Debug.DrawRay(transform.position, left.normalized * rayDistance);
            leftRayTouch = true;
            transform.Rotate(-Vector3.up, -currentAvoidingSpeed * Time.deltaTime);
            avoidingLeft = true;
            crashing = true;

        }
        else
        {
            avoidingLeft = false;
        }

        Vector3 ri = transform.right;
        Vector3 lef = -transform.right;

    }
    

}
