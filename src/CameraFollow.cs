/*
 * Keeps the camera at its starting offset from the player, clamped to a box set by that offset.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    GameObject player;
    public Vector3 offset;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        offset = transform.position - player.transform.position;
    }


    private void LateUpdate()
    {
        transform.position = player.transform.position + offset;
        // Bounds are relative to offset, not the player: with offset.x 0 and offset.z -10, x stays
        // in [-20, 12] and z in [-37, 17].
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, offset.x - 20, offset.x + 12),
                                  transform.position.y,
                                  Mathf.Clamp(transform.position.z, offset.z - 27, offset.z + 27));
    }
}
