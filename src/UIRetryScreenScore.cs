/*
 * Shows PointSystem's points and the stored highscore preference on start, then each frame places
 * itself at offset from a nested child of UITreasure.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRetryScreenScore : MonoBehaviour {

    public Vector3 offset;

    void Start () {
        GetComponent<Text>().text = GameObject.Find("Managers").GetComponent<PointSystem>().points + string.Empty;
        transform.parent.Find("Highscore").GetComponent<Text>().text = "HIGHSCORE: " + PlayerPrefs.GetInt("highscore");
    }

    void Update () {
        // update position
        transform.position = GameObject.Find ("UITreasure").transform.GetChild(0).GetChild(0).position + offset;
    }
}
