// Stand-in for the Unity engine: a perspective camera's projection, without a renderer.
using System;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f;
        public Color backgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
        public RenderTexture targetTexture;
        public DepthTextureMode depthTextureMode;

        // The first active object tagged MainCamera that holds an enabled Camera.
        public static Camera main
        {
            get
            {
                foreach (var go in Host.SceneObjects)
                {
                    if (go == null || !go.activeInHierarchy || !go.CompareTag("MainCamera")) continue;
                    foreach (var comp in go.components)
                        if (comp is Camera c && c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // No renderer: the target is cleared to the background colour.
        public void Render()
        {
            var px = targetTexture != null ? targetTexture.pixels : null;
            if (px != null) Array.Fill(px, backgroundColor);
        }

        float PixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        float PixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        float TanHalf => MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f);

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        // Pixels from the bottom-left, z = depth along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var t = transform; var d = position - t.position;
            float x = Dot(d, t.right), y = Dot(d, t.up), z = Dot(d, t.forward);
            float w = PixelWidth, h = PixelHeight, th = TanHalf, aspect = w / h;
            return new Vector3((x / (z * th * aspect) + 1f) * 0.5f * w, (y / (z * th) + 1f) * 0.5f * h, z);
        }

        // From the near plane through the pixel.
        public Ray ScreenPointToRay(Vector3 position)
        {
            var t = transform;
            float w = PixelWidth, h = PixelHeight, th = TanHalf, aspect = w / h;
            float dx = (2f * position.x / w - 1f) * th * aspect, dy = (2f * position.y / h - 1f) * th;
            var dir = t.right * dx + t.up * dy + t.forward;
            return new Ray(t.position + dir * nearClipPlane, dir.normalized);
        }
    }
}
