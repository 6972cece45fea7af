/*
 * Scales and spins the wake's children in proportion to the root object's PlayerMovement speed.
 */
using UnityEngine;

public class WakeController : MonoBehaviour {

    public float spinSpeed;

    void Update() {

        // A speed of 3 gives activity 0.5; a speed of 6 or more gives full spin and scale.
        float activity = Mathf.Clamp01(transform.root.GetComponent<PlayerMovement>().curSpeed / 6.0f);

        foreach (Transform child in this.transform)
        {
            child.Rotate(new Vector3(0.0f, 0.0f, -1.0f) * spinSpeed * activity);
        }

        transform.localScale = new Vector3(1.0f, activity / 2.0f, activity) * 1.3f;
    }
}
