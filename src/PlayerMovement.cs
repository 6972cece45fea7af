/*
 * Steers the ship toward the tagged waypoint and moves it forward every frame. Turning builds up
 * momentum toward ±turnSpeed and is damped when the ship nears the target heading. The same
 * momentum sets the visual roll through tiltCurve. Speed eases toward maxSpeed plus slipBoost; Ram
 * changes maxSpeed during a ram.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerMovement : MonoBehaviour {
	public float turnSpeed;
	float turnMomentum;
	float targetMomentum;
	public float acceleration = 2;
	private float tiltTarget;
	public AnimationCurve tiltCurve;

	public float curSpeed;
	public float slipBoost;
	public float maxSpeed;
	float targetSpeed;

	Vector3 lastWayPointPos = Vector3.zero;

	public GameObject WayPoint;
	GameObject currentWayPoint;
	Vector3 targetPoint;

	public bool mouseFuctionality;
	private bool turn = true;

	InputManager im;


	// Use this for initialization
	void Start () 
	{
		im = GameObject.Find ("Managers").GetComponent<InputManager> ();
		WayPoint = GameObject.FindGameObjectWithTag("WayPoint");
	}
	public void ToggleTurn()
	{
		// While turning is off, momentum is held and no rotation happens, but tilt and forward
		// movement go on.
		turn = !turn;
	}
	void LateUpdate () 
	{
		targetSpeed = maxSpeed + slipBoost;

		targetPoint = WayPoint.transform.position;
		if (turn)
		{
			Quaternion lookRot = Quaternion.LookRotation (targetPoint - transform.position );
			// Signed heading error from -180 to 180; a positive value means the waypoint is to the
			// right.
			float targetWayPoint = Mathf.DeltaAngle ( transform.rotation.eulerAngles.y, lookRot.eulerAngles.y);
			if(targetWayPoint > 0)
			{
				if (targetWayPoint < 40)
				{
					// Within 40° momentum is scaled down each frame: at 10° the factor is
					// 0.25^0.15 ≈ 0.81, so turning eases off close to the target.
					turnMomentum *= Mathf.Pow(targetWayPoint / 40, .15f);
				}

				// The × 60 makes momentum work as degrees per 60 Hz frame, whatever the frame
				// rate.
				transform.Rotate (Vector3.up * turnMomentum * Time.deltaTime * 60);
				targetMomentum = turnSpeed;
			}
			else
			{
				if (targetWayPoint > -40)
				{
					turnMomentum *= Mathf.Pow(targetWayPoint / -40, .15f);
				}

				transform.Rotate (Vector3.up * turnMomentum * Time.deltaTime * 60);
				targetMomentum = -turnSpeed;
			}
			turnMomentum = Mathf.Lerp (turnMomentum, targetMomentum, Time.deltaTime * 2.5f);

		}

		//SHIP TILT
		tiltTarget = tiltCurve.Evaluate(turnMomentum);
		// Eases the Visual child's roll 5% per frame toward the curve's value.
		transform.Find("Holder").Find("Visual").transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Mathf.LerpAngle(transform.Find("Holder").Find("Visual").transform.localRotation.eulerAngles.z, tiltTarget, .05f)));

		curSpeed = Mathf.Lerp (curSpeed, targetSpeed, Time.deltaTime * 2f);

		transform.Translate(Vector3.forward* (curSpeed) * Time.deltaTime);
	}
}
