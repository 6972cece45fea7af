// Stand-in for the Unity engine: renderers, materials, textures, meshes, audio and particles, which mostly only keep their state.
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        // own[i]: mats[i] is this renderer's own copy (or was set through material/materials).
        // Not copied by Instantiate, so a clone owns nothing and copies again when asked.
        [System.NonSerialized] bool[] own = new bool[0];

        bool Owns(int i) => i < own.Length && own[i];

        void Store(Material[] m, bool owned)
        {
            mats = m; own = new bool[m.Length];
            for (int i = 0; i < m.Length; i++) own[i] = owned;
        }

        void StoreFirst(Material m, bool owned)
        {
            var n = new Material[System.Math.Max(1, mats.Length)];
            var o = new bool[n.Length];
            for (int i = 1; i < mats.Length; i++) { n[i] = mats[i]; o[i] = Owns(i); }
            n[0] = m; o[0] = owned;
            mats = n; own = o;
        }

        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set => StoreFirst(value, false); }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => Store((Material[])value.Clone(), false); }

        public Material material
        {
            get
            {
                if (mats.Length == 0 || mats[0] == null) StoreFirst(Material.Default(), true);
                else if (!Owns(0)) StoreFirst(new Material(mats[0]), true);
                return mats[0];
            }
            set => StoreFirst(value, true);
        }

        public Material[] materials
        {
            get
            {
                var m = new Material[mats.Length];
                for (int i = 0; i < m.Length; i++) m[i] = Owns(i) || mats[i] == null ? mats[i] : new Material(mats[i]);
                Store(m, true);
                return (Material[])m.Clone();
            }
            set => Store((Material[])value.Clone(), true);
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader carrying the given name; Unity returns null when no shader
        /// of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = new Color(1f, 1f, 1f, 1f);
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        internal static Material Default() => new Material(Shader.Find("Standard")) { name = "Default-Material" };

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        public Color[] pixels;   // row 0 is the bottom row

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
        }

        // Copies the region `source` of RenderTexture.active to (destX, destY), clipped to both textures.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            if (src == null) return;   // no screen to read from here
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                int ry = sy + y, dy = destY + y;
                if (ry < 0 || ry >= src.height || dy < 0 || dy >= height) continue;
                for (int x = 0; x < w; x++)
                {
                    int rx = sx + x, dx = destX + x;
                    if (rx < 0 || rx >= src.width || dx < 0 || dx >= width) continue;
                    pixels[dy * width + dx] = src.pixels[ry * src.width + rx];
                }
            }
        }

        public void Apply() { }

        public byte[] EncodeToJPG() => EncodeToJPG(75);

        public byte[] EncodeToJPG(int quality)
        {
            var rgb = new byte[width * height * 3];
            int k = 0;
            for (int y = height - 1; y >= 0; y--)   // JPEG rows run top to bottom
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    rgb[k++] = ToByte(c.r); rgb[k++] = ToByte(c.g); rgb[k++] = ToByte(c.b);
                }
            using var ms = new MemoryStream();
            new ImageWriter().WriteJpg(rgb, width, height, ColorComponents.RedGreenBlue, ms, quality);
            return ms.ToArray();
        }

        static byte ToByte(float v) => (byte)(v <= 0f ? 0 : v >= 1f ? 255 : (int)(v * 255f + 0.5f));
    }

    public enum RenderTextureFormat { ARGB32, Default }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public Color[] pixels;   // row 0 is the bottom row

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];   // default Color is clear (0, 0, 0, 0)
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public bool Create() => true;
        public void DiscardContents() { }   // contents are only undefined afterwards, so keeping them is fine
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;
        public int priority = 128;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Ignores the clip and plays nothing; Unity plays the clip once alongside whatever the
        /// source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Behaviour { }

    public class Mesh : Object
    {
        public int vertexCount { get; set; }   // settable so placeholder meshes can be given vertices

        /// <summary>
        /// Only sums the vertex counts of the given meshes and ignores each transform; Unity merges
        /// the geometry itself into this mesh.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            int n = 0;
            foreach (var c in combine) if (c.mesh != null) n += c.mesh.vertexCount;
            vertexCount = n;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;   // Unity hands out an instance from `mesh`; here both names share this one field
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }
}
