/*
 * Finds a clear spot for one enemy spawn. It sits at a random point on an ellipse around the
 * player and jumps to a new point whenever it overlaps anything but its parent or an object named
 * EnemyAllower. Each jump restarts the 0.2 s countdown, so it only fires after that long without
 * such an overlap. It then spawns the enemy facing the player, gives it an off-screen indicator
 * outside the main menu, and passes its position to the parent tower if that tower has none.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SpawnChecker : MonoBehaviour
{

    public float spawnRadius;
    public GameObject enemy;
    public GameObject parent;
    public UnityEngine.Sprite m_targetIconOnScreen;
    GameObject player;
    bool checkCollision;
    float spawnCountdown = 0.2f;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
        PickLocation();
    }

    void FixedUpdate()
    {
        spawnCountdown -= Time.deltaTime;

        if (spawnCountdown < 0)
        {
            // Destroy takes effect at the end of the frame, so the spawn and tower hand-off below
            // still run; disabled, the checker spawns once however many physics steps the frame has.
            Destroy(this.gameObject);
            enabled = false;
            if (enemy != null)
            {
                GameObject spawn = Instantiate(enemy, transform.position, Quaternion.identity);
                spawn.transform.LookAt(player.transform);
                
                if (spawn.GetComponent<UnityEngine.AI.NavMeshAgent>()) { 
                    spawn.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true; }

                if (SceneManager.GetActiveScene().name != "Main Menu")
                {
                    spawn.AddComponent<UIIndicatorManager>();
                    spawn.GetComponent<UIIndicatorManager>().m_targetIconOnScreen = m_targetIconOnScreen;
                    spawn.GetComponent<UIIndicatorManager>().m_edgeBuffer = 9.5f;
                    spawn.GetComponent<UIIndicatorManager>().m_targetIconScale = Vector3.one * 0.4f;
                }

            }
            if (parent && !parent.GetComponent<TowerAI>().hasLocation)
            {
                parent.GetComponent<TowerAI>().PickLocation(transform.position);
            }
        }
    }

    void OnTriggerStay(Collider co)
    {

        // Any other overlap counts as blocked, and the new point comes with a fresh countdown.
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
    /// Returns a point on an ellipse in the XZ plane that is twice as wide in x as in z. With
    /// radius 15, angle 0 gives (0, 0, 7.5) and angle π/2 gives (15, 0, 0).
    /// </summary>
    Vector3 RandomSpawnRadius(float radius)
    {
        var angle = UnityEngine.Random.Range(0, Mathf.PI * 2);
        float tempz = Mathf.Sin(angle) * radius;
        float tempy = Mathf.Cos(angle) * radius;
        Vector3 spawnCircleLocation = new Vector3(tempz, 0, tempy / 2);
        return spawnCircleLocation;
    }
   
}
