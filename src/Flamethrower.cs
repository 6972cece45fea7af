/*
 * Drives a timed flame weapon by turning the particle systems and box colliders under flameWeapon
 * on while flameTime is positive and off once it runs out. Raising flameTime above zero starts a
 * burst, and Update counts it down by frame time.
 */
using UnityEngine;

public class Flamethrower : MonoBehaviour {

    /// <summary>
    /// One-shot latch that is set in the off branch, so the enable loop runs once per burst instead
    /// of every frame.
    /// </summary>
    private bool start;
    public float flameTime;

    public Transform flameWeapon;

    /// <summary>
    /// Function activates and deactivates the colliders that the particle effects use.
    /// </summary>
    void Awake () {
        foreach (Transform child in flameWeapon) {
            if (child.GetComponent<ParticleSystem>()) {
                child.GetComponent<ParticleSystem>().Stop();
            }

            if (child.GetComponent<BoxCollider>()) {
                child.GetComponent<BoxCollider>().enabled = false;
            }
        }
	}
	
    /// <summary>
    /// Activates Flamethrower for a time the player determines.
    /// </summary>
	void Update ()
    {
        if(flameTime > 0)
        {
            if(start)
            {
                start = false;

                foreach (Transform child in flameWeapon)
                {
                    if (child.GetComponent<BoxCollider>())
                    {
                        child.GetComponent<BoxCollider>().enabled = true;
                    }

                    if (child.GetComponent<ParticleSystem>())
                    {
                        child.GetComponent<ParticleSystem>().Play();
                    }
                }
            }
        }
        else
        {
            // This branch repeats every frame while flameTime is zero or below, stopping particles
            // and disabling colliders again each time.
            start = true;

            foreach (Transform child in flameWeapon)
            {
                if (child.GetComponent<ParticleSystem>())
                {
                    child.GetComponent<ParticleSystem>().Stop();
                }

                if (child.GetComponent<BoxCollider>())
                {
                    child.GetComponent<BoxCollider>().enabled = false;
                }
            }
        }

        // The countdown stops once flameTime goes negative: 0.01 with a 0.016 second frame ends
        // near -0.006 and stays there.
        if(flameTime >= 0)
        {
            flameTime -= Time.deltaTime;
        }
	}
}
