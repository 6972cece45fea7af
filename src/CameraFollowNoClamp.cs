/*
 * Keeps the camera at the offset from the player it had at Start, following in LateUpdate with no
 * bounds.
 */
using UnityEngine;

public class CameraFollowNoClamp : MonoBehaviour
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
    }
}
