/*
 * The PlayerPrefs key tut drives the tutorial. A value of 2 is reset to 0. A value of 1 removes
 * the tutorial ram, its icon and the hints, then starts waves. At 0, Update waits for the ram to
 * be destroyed, then after 1.5 s stores 1 and starts waves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    GameObject ram;
    public WaveManager waveManager;
    public GameObject tut;
    public GameObject tap1;
    public GameObject tap2;

    void Awake()
    {
        ram = GameObject.Find("EnemyRamTutorial");
        if(PlayerPrefs.GetInt("tut") == 2){
                PlayerPrefs.SetInt("tut", 0);

        }
        if (PlayerPrefs.GetInt("tut") == 1)
        {
            
            // Destroy is deferred to the end of the frame, so the ram's components can still be
            // reached below.
            Destroy(ram);
            
            if (ram.GetComponent<UIIndicatorManager>())
            {
                Destroy(ram.GetComponent<UIIndicatorManager>().m_iconImage);
            }
            Destroy(tut);
            Destroy(tap1);
            Destroy(tap2);

            waveManager.enabled = true;
        }
    }

    void Update()
    {
        if (ram == null && PlayerPrefs.GetInt("tut") == 0)
        {
            StartCoroutine("Load");
        }
    }

    IEnumerator Load()
    {
        yield return new WaitForSeconds(1.5f);
        PlayerPrefs.SetInt("tut", 1);
        waveManager.enabled = true;
    }
}
