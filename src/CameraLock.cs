/*
 * Locks the screen to portrait and keeps the device awake. In the editor or a Windows build it
 * caps the frame rate at 60, and a Windows build also goes fullscreen at 608×1080.
 */
using UnityEngine;

public class CameraLock : MonoBehaviour {


    void Start ()
    {
        Screen.orientation = ScreenOrientation.Portrait;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            Application.targetFrameRate = 60;

            if (Application.platform == RuntimePlatform.WindowsPlayer) { Screen.SetResolution(608, 1080, true); }
            
        }
    }

}
