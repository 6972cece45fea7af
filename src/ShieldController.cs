using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a shield with hit points for a ship. Collisions and triggers from cannonballs, other
/// shields, enemies and the player each cost one point through ShieldHealth. Terrain and towers
/// turn the shield off at once. RefreshShield restores it only if it has been bought.
/// </summary>
public class ShieldController : MonoBehaviour {

	public bool purchased;
	public int shieldHP;
	public int refreshHealth;
	public bool playerShield;

	void OnCollisionEnter(Collision co)
	{
		if (co.collider.CompareTag("Cannonball"))
		{
			if (!playerShield)
			{
				ShieldHealth();
			}
			else
			{
				// A player's shield ignores the player's own shots.
				if ( co.transform.GetComponent<BOOM>() && co.transform.GetComponent<BOOM>().playerShoot)
				{	
					return;
				}
			}
			// This only applies to player shields, so a non-player shield is charged once above.
			if (co.transform.GetComponent<BOOM>() && playerShield && !co.transform.GetComponent<BOOM>().playerShoot)
			{
				ShieldHealth();
			}
		}
		if (co.collider.CompareTag("Terrain"))
		{
			DisableShield();
		}
		if (co.collider.CompareTag("Shield"))
		{
			ShieldHealth();
		}
	}

	void OnTriggerEnter(Collider co)
	{
		if (co.CompareTag("Shield"))
		{
			ShieldHealth();
		}
		else
		{
			// Checking the root stops the shield from reacting to the ship that carries it.
			if (co.CompareTag("Enemy") && co.gameObject != transform.root.gameObject)
			{
				if (co.gameObject.name == "Tower(Clone)")
				{
					DisableShield();
				}
				else
				{
					// Ramming an enemy with the shield kills it.
					co.GetComponent<EnemyDeath>().health = 0;
					ShieldHealth();
				}
			}
			if (co.CompareTag("Player") && co.gameObject != transform.root.gameObject)
			{
				ShieldHealth();
				// The shield's ship is recorded as the player's last damager.
				co.GetComponent<PlayerDeath>().loseLife(transform.root.gameObject);
			}
		}
		 
	}



	public void ShieldHealth()
	{
		// With shieldHP 3, hits take it to 2 and then 1, and the third hit turns the shield off.
		if (shieldHP > 1)
		{
			shieldHP -= 1;
		}
		else
		{
			DisableShield();	
		}
	}

	void DisableShield()
	{
		GetComponent<BoxCollider>().enabled = false;
		GetComponent<MeshRenderer>().enabled = false;
	}
	public void RefreshShield()
	{
		if (purchased)
		{
			GetComponent<BoxCollider>().enabled = true;
			GetComponent<MeshRenderer>().enabled = true;
			shieldHP = refreshHealth;
		}
	}

	
}
