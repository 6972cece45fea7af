#pragma warning disable 127
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

/// <summary>
/// Each frame in FixedUpdate checks health and, once it is zero or below, spawns effects, detaches
/// parts, awards points and destroys the object.
/// </summary>
public class EnemyDeath : MonoBehaviour {

   
    public float health;
    public GameObject explode;
    public GameObject smoke;
    public GameObject smokeTrail;
    public GameObject effectWood;
    public GameObject mesh;
    public Material damageMat;
    public AudioClip explodeSound;

    private bool sound;
    private DropManager dropManager;
    private bool drop;

    public int shipPoints;
    public bool isKnocked = false;

    /// <summary>
    /// Holds the original materials in a fixed order: the mesh's own material first, then each
    /// child's materials in child order. RevertMats relies on this same order.
    /// </summary>
    private List<Material> matList = new List<Material>();

    /// <summary> 
    /// Only triggers on tutorial enemy, makes it resilient to damage for a second to allow the boat momentum to move past the cannon on start. 
    /// </summary>
    /// <returns> Secondary enumerator. </returns>
    public IEnumerator knockReset() {
        // The one second gives the tutorial enemy time to move past the cannon before a hit from
        // another enemy sinks it again.
        yield return new WaitForSeconds(1.0f);

        isKnocked = false;
    }

    // A way for enemies to kill each other
    /// <summary>
    /// Catches and determines what entity is causing damage.
    /// </summary>
    /// <param name="co"> Colliding column object. </param>
    private void OnTriggerEnter(Collider co) {
        // Touching terrain sinks any enemy outright. The sinking itself happens in the next
        // FixedUpdate.
        if (co.GetComponent<Collider>().CompareTag("Terrain")) {
            health = 0;
        }

        // Towers are excluded by their instance name, so a renamed tower prefab would start taking
        // damage from enemies.
        if (co.GetComponent<Collider>().CompareTag("Enemy") && gameObject.name != "Tower(Clone)") {
            if (isKnocked) {
                health = 0;
            } else {
                TakeDamage();
            }
        }

        // A tower rammed by the player takes all of the player's lives, and the tower itself
        // survives.
        if (gameObject.name == "Tower(Clone)" && co.GetComponent<Collider>().CompareTag("Player")) {
            co.GetComponent<PlayerDeath>().lives = 0;
        }

        if (co.GetComponent<Collider>().CompareTag("Player") && gameObject.name != "Tower(Clone)") {
            health = 0;
        }
    }

    /// <summary>
    /// Grabs reference to the relevant manager. Plus creates list of materials for damage flashing.
    /// </summary>
    private void Awake() {
        // The main menu scene has no Managers object, so skipping the lookup there avoids a null
        // reference on Find.
        if (SceneManager.GetActiveScene().name != "Main Menu") {
            dropManager = GameObject.Find("Managers").GetComponent<DropManager>();
        }

        matList.Add(mesh.GetComponent<Renderer>().sharedMaterial);

        // Every child of mesh must have a Renderer, or GetComponent returns null and Awake throws.
        foreach (Transform child in mesh.transform) {
            Material[] childMats = child.GetComponent<Renderer>().sharedMaterials;

            for (int i = 0; i < childMats.Length; i++) {
                matList.Add(childMats[i]);
            }
        }

    }

    /// <summary> 
    /// Takes away damage from objects current health total. 
    /// Mesh material is changed in order to create damage flashing to show objects has taken damage. 
    /// Another function is called to revert the material back to its original. </summary>
    public void TakeDamage() {
        // Health can go below zero. A value of 0.5 becomes -0.5 and still counts as sunk.
        health--;

        // The flash is skipped on the killing hit. RevertMats still runs and restores whatever is
        // present.
        if (health  > 0) {
            mesh.GetComponent<Renderer>().sharedMaterial = damageMat;

            foreach (Transform child in mesh.transform) {
                Material[] childMats = child.GetComponent<Renderer>().sharedMaterials;

                for (int i = 0; i < childMats.Length; i++) {
                    childMats[i] = damageMat;
                }

                child.GetComponent<Renderer>().sharedMaterials = childMats;
            }
        }

        // The coroutine is started by name, so renaming RevertMats silently stops the flash from
        // reverting.
        StartCoroutine("RevertMats");
    }

    /// <summary> 
    /// Grabs previous material from list of materials, and reapplies it to its original harvested mesh. 
    /// A delay is added in order to make the damage flashing very visible.
    /// </summary>
    /// <returns> Secondary enumerator: ensure delay is used and completed before reverting materials. </returns>
    private IEnumerator RevertMats() {
        WaitForSeconds Delay = new WaitForSeconds(0.05f);

        yield return Delay;

        // The index walks matList in the order Awake filled it. If children or material counts
        // change after Awake, the index falls out of step and can overrun the list.
        int index = 0;
        mesh.GetComponent<Renderer>().sharedMaterial = matList[index];
        index++;

        // Same thing on the children
        foreach (Transform child in mesh.transform) {
            Material[] childMats = child.GetComponent<Renderer>().sharedMaterials;

            for (int i = 0; i < childMats.Length; i++) {
                childMats[i] = matList[index];
                index++;
            }

            child.GetComponent<Renderer>().sharedMaterials = childMats;
        }
    }

    /// <summary> Reverts materials instantly, used when enemies need to be removed from the scene entirely to reduce damage graphical issues. </summary>
    private void RevertMatsInstant() {
        // Same restore as RevertMats but without the delay, so the detached parts keep their
        // normal look rather than the damage material.
        int index = 0;
        mesh.GetComponent<Renderer>().sharedMaterial = matList[index];
        index++;

        // Same thing on the children
        foreach (Transform child in mesh.transform) {
            Material[] childMats = child.GetComponent<Renderer>().sharedMaterials;

            for (int i = 0; i < childMats.Length; i++) {
                childMats[i] = matList[index];
                index++;
            }

            child.GetComponent<Renderer>().sharedMaterials = childMats;
        }
    }

    /// <summary>
    /// Allows the enemy  to drop a buff or power up at its coordinates when destoryed.
    /// </summary>
    public void DropTreasure() {
        // The drop flag stops a second drop when several hits land in the same frame or the method
        // is called twice.
        if (!drop) {
            drop = true;

            dropManager.ChooseDrop(transform.position);
        }
    }

    /// <summary> 
    /// If enemy health is 0, activates many effects to visually destroy the enemy with style, and increments kill and sunk value log.
    /// Object is finally destroyed.
    /// </summary>
    private void FixedUpdate() {
        // This runs in FixedUpdate, so several hits within one step are all counted before the
        // death check.
        if (health <= 0) {
            // Instantiates explode effect at the enemy position
            Instantiate(explode, transform.position + Vector3.up * 1.7f, Quaternion.identity);

            // Boom smoke
            Instantiate(smoke, transform.position + Vector3.up * 1.5f, Quaternion.identity);
            Instantiate(effectWood, transform.position + Vector3.up * 1.0f, Quaternion.identity);

            RevertMatsInstant();
            // Enemies sunk increment
            int total = PlayerPrefs.GetInt("TotalSunk");
            // This is a lifetime counter kept in PlayerPrefs, separate from the per-run sunk count
            // in PointSystem.
            PlayerPrefs.SetInt("TotalSunk", (total + 1));

            // Add Rigidbody to the mesh
          
            // A copy of the children, as each detach takes a part out of the list.
            foreach (Transform child in mesh.transform.Cast<Transform>().ToList()) {
                // Random.Range with int arguments excludes the maximum, so value is 1 or 2. That
                // gives each part about a 50% chance to detach.
                int value = Random.Range(1, 3);

                // The !sound check forces the first child to detach, because DetachPart sets sound
                // and plays the explosion only once.
                if (value == 1 || !sound) {
                    DetachPart(child);
                }
            }

            // The tutorial ship gives no points and does not count towards the wave's enemiesLeft.
            if (this.gameObject.name != "EnemyRamTutorial") {
                GameObject.Find("Managers").GetComponent<PointSystem>().AddPoints(shipPoints);
                GameObject.Find("Managers").GetComponent<PointSystem>().AddSunks(1);
                GameObject.Find("Managers").GetComponent<WaveManager>().enemiesLeft--;
            }

            Camera.main.GetComponent<CameraShake>().shakeDuration = 0.1f;

            if (gameObject.GetComponent<TowerAI>()) {
                Destroy(gameObject.GetComponent<TowerAI>().tempRipple);
            }

            if (gameObject.GetComponent<UIIndicatorManager>()) {
                Destroy(gameObject.GetComponent<UIIndicatorManager>().m_iconImage);
            }

            // Any TapIcon in the scene is removed whenever an enemy sinks.
            Destroy(GameObject.Find("TapIcon"));

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Detaches whatever child transform is passed in, *checks if its the first object, allowing sound to be played only once to prevent clutter*, 
    /// And finally adds smoke trail to the passed in child.
    /// </summary>
    /// <param name="child"> Detaches the child object from the parent mesh, and gives smoke trail. </param>
    private void DetachPart(Transform child) {
        child.parent = null;
        // Detached parts are no longer children of this object, so they outlive its destruction
        // and are cleaned up after 5 seconds.
        Destroy(child.gameObject, 5.0f);

        if (!sound) {
            child.gameObject.AddComponent<AudioSource>();
            child.gameObject.GetComponent<AudioSource>().volume = 0.6f;
            child.gameObject.GetComponent<AudioSource>().priority = 180;
            child.gameObject.GetComponent<AudioSource>().PlayOneShot(explodeSound);
            sound = true;
        }

        if (!child.GetComponent<Rigidbody>()) {
            child.gameObject.AddComponent<Rigidbody>();
        }

        child.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        child.gameObject.GetComponent<Rigidbody>().useGravity = true;
        child.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        // The explosion centre is 1 unit below the mesh, so the parts are thrown upward and
        // outward.
        child.gameObject.GetComponent<Rigidbody>().AddExplosionForce(500, mesh.transform.position - Vector3.up, 50);

        // Angles of 0 to 360 only serve as a random direction. Once normalized, the magnitude of
        // 50 to 149 sets the spin.
        child.gameObject.GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)).normalized * Random.Range(50, 150));

        // Add Smoke Trail
        GameObject tempSmokeTrail = Instantiate(smokeTrail, child.transform.position, Quaternion.identity);
        tempSmokeTrail.transform.parent = child.transform;
    }
}
