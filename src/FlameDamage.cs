/*
 * Deals periodic damage to whatever stays inside the flame trigger. Enemies without a TowerAI take
 * a hit and drop treasure if that hit kills them, and the player loses a life. A single damage
 * flag shared across all colliders limits hits to one per damageRate seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlameDamage : MonoBehaviour {

    float damageRate = 0.2f;
    bool damage = true;

    /// <summary>
    /// Reopens the damage gate 0.2 seconds after each hit, because the flag is cleared when the hit
    /// lands.
    /// </summary>
    IEnumerator DamageTimer() {
        yield return new WaitForSeconds(damageRate);

        damage = true;
    }

    private void OnTriggerStay(Collider co) {
        // Cooldown used to prevent stacking damage because of the trigger entering twice.
        if (co.tag == "Enemy" && !co.gameObject.GetComponent<TowerAI>()) {

            if (damage) {
                damage = false;
                StartCoroutine("DamageTimer");
                co.gameObject.GetComponent<EnemyDeath>().TakeDamage();

                if (co.gameObject.GetComponent<EnemyDeath>().health <= 0) {
                    co.gameObject.GetComponent<EnemyDeath>().DropTreasure();
                }
            }

        } else if (co.tag == "Player") {

            if (damage) {
                damage = false;
                StartCoroutine("DamageTimer");
                co.gameObject.GetComponent<PlayerDeath>().loseLife(this.gameObject);
            }
        }
    }
}
