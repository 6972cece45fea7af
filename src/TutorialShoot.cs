/*
 * While the EnemyRamTutorial object exists, tapHand is placed each frame 2 units along x and 1
 * unit above it.
 */
using UnityEngine;

public class TutorialShoot : MonoBehaviour
{
    public GameObject tapHand;
    GameObject target;
    Vector3 initialOffset;
    Vector3 offset = Vector3.zero;

    void Start()
    {
        target = GameObject.Find("EnemyRamTutorial");
    }
    void Update()
    {
        if (target != null)
        {
            if (tapHand)
            {

                tapHand.transform.position = new Vector3(target.transform.position.x + 2, target.transform.position.y + 1, target.transform.position.z);
            }
        }
    }
}
