/*
 * Turns the object to face the main camera every frame.
 */
using UnityEngine;

public class BillboardSprite : MonoBehaviour {

	void Update () {
        transform.LookAt(Camera.main.transform);
	}
}
