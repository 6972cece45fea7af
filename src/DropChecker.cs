/*
 * Searches for a free spot near the player to place a drop. It jumps to a random point on an
 * ellipse around the player. It jumps again, restarting a 0.2 s countdown, while within 30 units
 * of the player or overlapping a collider other than parent or one named EnemyAllower. When the
 * countdown runs out without a jump, it spawns drop there and removes itself.
 */
using UnityEngine;

public class DropChecker : MonoBehaviour
{
    public float spawnRadius;
    public GameObject drop;
    float spawnCountdown = 0.2f;
    GameObject player;

    public GameObject parent;

    bool checkCollision;

    void Awake()
    {
        player = GameObject.Find("Player");
        PickLocation();
       
    }

    private void FixedUpdate()
    {
        // The spot must stay clear for 0.2 s, because PickLocation restarts the countdown.
        spawnCountdown -= Time.deltaTime;

        if(Vector3.Distance(transform.position, player.transform.position) < 30)
        {
            PickLocation();
        }


        if (spawnCountdown <  0)
        {
            // Destroy takes effect at the end of the frame, so the spawn below still runs; disabled,
            // the checker drops once however many physics steps the frame has.
            Destroy(this.gameObject);
            enabled = false;
            if (drop != null)
            {
                // The drop is turned -90° on x from the checker and lifted one unit.
                GameObject newDrop = Instantiate(drop, transform.position, Quaternion.Euler(new Vector3(transform.eulerAngles.x - 90, transform.eulerAngles.y, transform.eulerAngles.z)));
                newDrop.transform.position += Vector3.up;
            }
        }
    }

    void OnTriggerStay(Collider co)
    {
        if (co.gameObject != parent && co.gameObject.name != "EnemyAllower")
        {
            checkCollision = false;
            PickLocation();
        }
    }

    void PickLocation()
    {
            transform.position = RandomSpawnRadius(spawnRadius) + player.transform.position;
            checkCollision = true;
            spawnCountdown = 0.2f;
    }

    /// <summary>
    /// Point on an ellipse with half-width radius in x and half that in z. With radius 40, angle 0
    /// gives (0, 0, 20), only 20 units away, so FixedUpdate re-picks; angle π/2 gives (40, 0, 0).
    /// </summary>
    Vector3 RandomSpawnRadius(float radius)
    {
        float r = Random.Range(0.0f, 2.0f * Mathf.PI);

        float x = Mathf.Sin(r) * radius;
        float y = Mathf.Cos(r) * radius;

        return new Vector3(x, 0, y / 2);
    }
}
