/*
 * Shows the Player's FIRE2 reload slots. Each of the first reloadSlots children is opaque when its
 * oCannonCool entry is zero or below and at 30% alpha otherwise. It plays its AudioSource on the
 * step that slot becomes ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class CannonballIndicator : MonoBehaviour
{

    /// <summary>
    /// Each slot's cooldown from the previous step, for up to three slots.
    /// </summary>
    float[] lastFrame = new float[3];

    void Awake()
    {
        lastFrame[0] = 0;
        lastFrame[1] = 0;
        lastFrame[2] = 0;
    }


    void FixedUpdate()
    {
        float[] tempCool = GameObject.Find("Player").GetComponent<FIRE2>().oCannonCool;
        for (int i = 0; i < GameObject.Find("Player").GetComponent<FIRE2>().reloadSlots; i++)
        {
            if (tempCool[i] <= 0)
            {
                transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 1);
                // Sounds only on the change from cooling (above 0) to ready.
                if(lastFrame[i] > 0)
                {
                    transform.GetChild(i).GetComponent<AudioSource>().Play();
                }
                
            }
            else
            {
                transform.GetChild(i).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            }

            lastFrame[i] = tempCool[i];
        }
    }
}
