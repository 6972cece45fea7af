/*
 * Blast trigger from bomb cannonballs that damages each enemy entering it once, then disables its
 * collider after a few physics steps.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombExplode : MonoBehaviour {

    List<GameObject> hitEnemies = new List<GameObject>();

    public int strength = 1;
    /// <summary>
    /// Counts 5 down to 0 over five FixedUpdates, and the collider is disabled from the sixth on.
    /// </summary>
    int i = 5;

    private void Start()
    {
        // A strength-2 blast is 50% larger. Read in Start, after the spawner has set strength.
        if (strength == 2) { transform.localScale *= 1.5f; } 
    }

    private void OnTriggerEnter(Collider co)
    {

        if (co.CompareTag("Enemy") && !hitEnemies.Contains(co.gameObject))
        {
            hitEnemies.Add(co.gameObject);
            co.GetComponent<EnemyDeath>().TakeDamage();
        }
    }

    private void FixedUpdate()
    {
        if(i > 0) { i--; } else { GetComponent<SphereCollider>().enabled = false; }
    }
}
