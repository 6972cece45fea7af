/*
 * Pins this object at a fixed offset from the main camera every frame, deletes the TapIcon object
 * on start, and eases its scale toward finalScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRetryEnable : MonoBehaviour {

    public Vector3 offset = new Vector3(-27.15f, -17.00f, 0);

    public Vector3 finalScale = new Vector3(.1f, .086f, .086f);

    void Start () {
        transform.position = Camera.main.transform.position + offset;
        Destroy(GameObject.Find("TapIcon"));
    }

    void Update () {
        transform.position = Camera.main.transform.position + offset;
        transform.localScale = Vector3.Lerp(transform.localScale, finalScale, 5 * Time.deltaTime);
    }
}
