using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds played time to the stored total every 2 seconds of real time.
/// </summary>
public class TimeTracker : MonoBehaviour
{
    // The save point outlives a scene load; each start of the program begins it at 0, as the real
    // time since startup does.
    public static float sessionTime;
    public float totalTime;
    float lowestFPS = 1000;
    bool update = true;
    int timer = 2;

    void FixedUpdate()
    {
        // The update flag stops a second timer coroutine from starting while one is waiting.
        if (update)
        {
            StartCoroutine("UpdateTimeTimer");
        }

        if ((1 / Time.deltaTime) < lowestFPS)
        {
            lowestFPS = (1 / Time.deltaTime);

        }
    }

    IEnumerator UpdateTimeTimer()
    {
        update = false;
        yield return new WaitForSecondsRealtime(timer);
        UpdateTime();
        update = true;
        
    }

    public void UpdateTime()
    {
        // Adds the time since the last save point to the stored total, then makes now the new save
        // point, so each interval counts once.
        PlayerPrefs.SetFloat("totalTime", PlayerPrefs.GetFloat("totalTime") + (Time.realtimeSinceStartup - sessionTime));
        totalTime = PlayerPrefs.GetFloat("totalTime");
        PlayerPrefs.SetFloat("sessionTime", Time.realtimeSinceStartup);
        sessionTime = PlayerPrefs.GetFloat("sessionTime");
    }
}
