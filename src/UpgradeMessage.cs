using UnityEngine;
using UnityEngine.UI;

public class UpgradeMessage : MonoBehaviour {
    /// <summary>
    /// Runs on every enable, so the remaining room tracks the wave. Wave 3 shows 7.
    /// </summary>
    void OnEnable() {
        // display how much room is left on board
        GetComponent<Text>().text
        = "Pick one o' these ruffians to bring aboard. " 
            + "We've got room fer " + (10 - GameObject.Find("Managers").GetComponent<WaveManager>().waveNum) + " more.";
    }
}
