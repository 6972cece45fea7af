/*
 * Makes the main camera render a depth texture that shaders can sample.
 */
using UnityEngine;

public class EnableDepthBuffer : MonoBehaviour
{
    void Start()
    {
        Camera.main.depthTextureMode = DepthTextureMode.Depth;
    }
}
