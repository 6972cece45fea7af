/*
 * Runs a timed ram on the player. When ramTime is set above zero, the first frame turns on the ram
 * part colliders and particles and raises the movement speed to 8. Mesh parts grow while the ram
 * lasts and shrink once it ends, and the saved speed is put back. PlayerDeath reads ramTime to
 * ignore enemy contact during a ram.
 */
using UnityEngine;

public class Ram : MonoBehaviour {

	public Transform ram;
	bool start;
	public float ramTime;

	float maxSpeed;
	// Use this for initialization
	void Awake () 
	{
		// The speed is cached before any ram, and again as each ram starts, so it can be restored
		// when the ram ends.
		maxSpeed = GetComponent<PlayerMovement>().maxSpeed;
		foreach (Transform part in ram)
		{
			if (part.GetComponent<ParticleSystem>())
			{
				part.GetComponent<ParticleSystem>().Stop();
			}
			if (part.GetComponent<BoxCollider>())
			{
				part.GetComponent<BoxCollider>().enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (ramTime > 0)
		{
			// start is true only on the first frame of a ram, so the setup runs once per ram.
			if (start)
			{
				start = false;
				foreach (Transform part in ram)
				{
					if (part.GetComponent<BoxCollider>())
					{
						part.GetComponent<BoxCollider>().enabled = true;
					}
					if (part.GetComponent<ParticleSystem>())
					{
						part.GetComponent<ParticleSystem>().Play();
					}
				}
				maxSpeed = GetComponent<PlayerMovement>().maxSpeed;
				GetComponent<PlayerMovement>().maxSpeed = 8f;
			}

			foreach (Transform part in ram)
			{
				if (part.GetComponent<MeshRenderer>())
				{
					// Eases the parts toward full size at 8 × deltaTime per frame.
					part.localScale = Vector3.one * Mathf.Lerp(part.localScale.x, 1, 8*Time.deltaTime);
				}
			}
		}
		else
		{
			// Restores speed once, on the first frame after a ram; start then stays true until the
			// next ram.
			if (!start)
			{
				GetComponent<PlayerMovement>().maxSpeed = maxSpeed;

			}
			start = true;
			foreach (Transform part in ram)
			{
				if (part.GetComponent<BoxCollider>())
				{
					part.GetComponent<BoxCollider>().enabled = false;
				}
				if (part.GetComponent<ParticleSystem>())
				{
					part.GetComponent<ParticleSystem>().Stop();
				}
				if (part.GetComponent<MeshRenderer>())
				{
					part.localScale = Vector3.one * Mathf.Lerp(part.localScale.x, 0, 8*Time.deltaTime);
				}
			}
		}

		// Counts down until just below zero, then stops, so ramTime <= 0 means no ram is active.
		if (ramTime >= 0)
			ramTime -= Time.deltaTime;
	}
}
