/*
 * Scatters landmass and rock prefabs around this object when it starts. Landmasses go at random
 * points up to 12 units from the centre and must be at least 4.2 apart. Then each placed landmass
 * has a one-in-three chance to add a few rocks on a ring 4 to 5 units from the centre, kept 2
 * units from other rocks and landmasses. Each spot gets up to 30 random tries and is skipped if
 * none fits, and every object placed is parented under this one.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandGenerator : MonoBehaviour
{
    public List<GameObject> landmasses = new List<GameObject>();
    public List<GameObject> rocks = new List<GameObject>();

    private List<Vector3> landPos = new List<Vector3>();
    private List<Vector3> rockPos = new List<Vector3>();

    void Start()
    {
        // The bound is drawn again from 1 to 9 on every pass of the test, so it is not a single
        // fixed count.
        for (int i = 0; i < Random.Range(1, 10); i++) {
            Vector3 randPos = Vector3.zero;
            bool valid = false;
            int tryy = 0;
            bool outOfZone = false;
            while (!valid) {
                randPos = RandomSpawnRadius(Random.Range(0f, 12f));
                valid = true;
                foreach(Vector3 pos in landPos) {
                    if((randPos - pos).magnitude < 4.2f)
                        valid = false;
                }

                tryy++;
                // After 30 failed tries this landmass is dropped and the loop moves on.
                if(tryy > 29){
                    outOfZone = true;
                    break;
                }
            }

            if (!outOfZone) {
                landPos.Add(randPos);
                // A rotation of -90 about x tips the prefab over, and a random whole-degree turn
                // from 0 to 358 sets its heading.
                GameObject land = Instantiate(landmasses[Random.Range(0, landmasses.Count)], randPos, Quaternion.Euler(-90, 0, Random.Range(0, 359)));
                land.transform.localScale *= Random.Range(0.8f, 1.5f);
                land.transform.parent = transform;
            }
        }

        foreach(Vector3 empty in landPos) {
            // Range(0, 3) returns 0, 1 or 2, so only a 0 passes: a one-in-three chance for each
            // landmass.
            if(Random.Range(0, 3) < 1) {
                for(int i = 0; i < Random.Range(1, 4); i++) {
                    Vector3 randPos = Vector3.zero;
                    bool valid = false;
                    int tryy = 0;
                    bool outOfZone = false;
                    while (!valid) {
                        // The ring is centred on this object, not on the landmass being visited;
                        // the landmass list only decides how many rounds of rocks are tried.
                        randPos = RandomSpawnRadius(Random.Range(4f, 5f));
                        valid = true;
                        foreach (Vector3 pos in rockPos) {
                            if ((randPos - pos).magnitude < 2f)
                                valid = false;
                        }

                        foreach (Vector3 pos in landPos) {
                            if ((randPos - pos).magnitude < 2f)
                                valid = false;
                        }

                        tryy++;
                        if (tryy > 29) {
                            outOfZone = true;
                            break;
                        }
                    }

                    if (!outOfZone) {
                        rockPos.Add(randPos);
                        GameObject rock = Instantiate(rocks[Random.Range(0, rocks.Count)], randPos, Quaternion.Euler(-90, 0, Random.Range(0, 359)));
                        rock.transform.localScale *= Random.Range(0.5f, 1.2f);
                        rock.transform.parent = transform;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sine gives the x offset and cosine gives z, so angle 0 points along +z; radius 4 at angle
    /// π/2 gives an offset of (4, 0, 0), kept at this object's height.
    /// </summary>
    public Vector3 RandomSpawnRadius(float radius) {
        float randAngle = Random.Range(0f, Mathf.PI * 2);
        float radiusX = Mathf.Sin(randAngle) * radius;
        float radiusZ = Mathf.Cos(randAngle) * radius;

        return new Vector3(radiusX + transform.position.x, transform.position.y, radiusZ + transform.position.z);
    }
}
