/*
 * Turns this wheel from a touch drag, the A/D keys or leftover momentum, then yaws the waypoint
 * holder by how far the wheel's angle moved this frame. RotateWheel must run before
 * RotateWaypoint, which reads the rotation just written and saves it for the next frame's delta.
 * The waypoint yaw drops to zero whenever the wheel is within 15 degrees of center.
 */
using UnityEngine;

public class SteeringWheelController : MonoBehaviour
{

    InputManager im;
    Transform waypointHolder;
    float wheelDeltaRot;
    float wheelLastRot;
    float waypointOffset;
    float counter = 0f;
    float wheelOffset;
    float lastWheelOffset;
    float momentum;
    float clamp;
    float drag = 0.9f;

    public float shipTurnSpeed = 0.1f;
    public float wheelSensitivity = 0.13f;
    // Start is called before the first frame update
    void Start()
    {
        waypointHolder = GameObject.FindGameObjectWithTag("WayPoint").transform.parent;
        wheelLastRot = transform.localRotation.eulerAngles.z;
        im = GameObject.Find("Managers").GetComponent<InputManager>();
    }

    // Update is called once per frame
    void Update()
    {
        RotateWheel();
        RotateWaypoint();
    }

    void RotateWheel()
    {


        bool keyboard = false;

        if (Input.GetKey(KeyCode.A))
        {
            keyboard = true;
        }
        if (Input.GetKey(KeyCode.D))
        {
            keyboard = true;
        }

        if (im.moveTouchID < 2)
        {
            // A 20 px horizontal drag at 0.13 sensitivity adds 2.6 to the offset, and that value
            // becomes the momentum used once the touch ends.
            float touchWheelOffset = im.moveTouch.deltaPosition.x * wheelSensitivity;
            wheelOffset += touchWheelOffset;
            momentum = touchWheelOffset;
        }
        else if (keyboard)
        {
            if (Input.GetKey(KeyCode.A))
            {
                wheelOffset -= 9;
            }
            if (Input.GetKey(KeyCode.D))
            {
                wheelOffset += 9;
            }
        }
        else
        {
            // Momentum shrinks by the 0.9 drag each frame (10, 9, 8.1, ...) while the offset also
            // eases back toward zero.
            wheelOffset += momentum;
            momentum *= drag;
            wheelOffset = Mathf.Lerp(wheelOffset, 0f, 1.7f * Time.deltaTime);
        }

        lastWheelOffset = wheelOffset;

        if (keyboard)
        {
             clamp = 280f;
        }
        else
        {
            clamp = 250f;
        }

        wheelOffset = Mathf.Clamp(wheelOffset, -clamp, clamp);

        transform.localRotation = Quaternion.Euler(0, 0, -wheelOffset);
    }

    void RotateWaypoint()
    {
        // DeltaAngle handles the 0–360 wrap. Holding D from rest turns the wheel to 351 degrees,
        // which reads as -9, and at a turn speed of 0.1 the holder yaws 0.9 degrees.
        wheelDeltaRot = Mathf.DeltaAngle(wheelLastRot, transform.localRotation.eulerAngles.z) * shipTurnSpeed;
        waypointOffset += wheelDeltaRot;

        counter += wheelDeltaRot;

        // Five frames like that (4.5) pass the threshold of 4 and play one click.
        if (Mathf.Abs(counter) > 4f)
        {
            GetComponent<AudioSource>().Play();
            counter = 0f;
        }

        if (wheelOffset < 15f && wheelOffset > -15f)
        {
            waypointOffset = 0f;
        }

        waypointHolder.localRotation = Quaternion.Euler(0f, -waypointOffset, 0f);
        wheelLastRot = transform.localRotation.eulerAngles.z;
    }
}
