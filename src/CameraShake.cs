/*
 * Jitters the local position while shakeDuration is positive, then snaps back to the position
 * captured in Awake. Other scripts start a shake by setting shakeDuration.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public float shakeDuration;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1;

    Vector3 originalPos;
    Transform camTransform;

    void Awake()
    {
        camTransform = transform;
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // A decreaseFactor of 2 halves the shake's length.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
             camTransform.localPosition = originalPos;
        }
    }
}
