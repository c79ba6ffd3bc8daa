// Stand-in of the Unity engine: meshes with real vertex normals and a 16- or 32-bit index format,
// renderers and materials, Texture2D with PNG encoding (through StbImageWriteSharp), Camera's
// screen-to-world projection, a ParticleSystem that plays for its duration, and an Animator
// without clips. Nothing is drawn. Own code.
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] points = Array.Empty<Vector3>();

        /// <summary>UInt16, the default, holds at most 65535 vertices.</summary>
        public Rendering.IndexFormat indexFormat { get; set; }

        /// <summary>More vertices than the index format holds are refused with an error, and the old ones kept.</summary>
        public Vector3[] vertices
        {
            get => points;
            set
            {
                if (indexFormat == Rendering.IndexFormat.UInt16 && value.Length > ushort.MaxValue)
                    Console.Error.WriteLine($"Mesh.vertices: {value.Length} vertices are more than the 16-bit index format holds.");
                else
                    points = value;
            }
        }
        public int[] triangles { get; set; } = Array.Empty<int>();
        public Vector2[] uv { get; set; } = Array.Empty<Vector2>();
        public Vector3[] normals { get; set; } = Array.Empty<Vector3>();

        /// <summary>Each vertex normal is the area-weighted sum of the normals of its triangles.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 face = Vector3.Cross(vertices[b] - vertices[a], vertices[c] - vertices[a]);
                sums[a] += face;
                sums[b] += face;
                sums[c] += face;
            }
            for (int i = 0; i < sums.Length; i++) sums[i] = sums[i].normalized;
            normals = sums;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh mesh;
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class Material : Object
    {
        public Texture2D mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool rendererEnabled = true;
        [SerializeField] private Material material;

        public bool enabled { get => rendererEnabled; set => rendererEnabled = value; }
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class MeshRenderer : Renderer { }

    public enum FilterMode { Point, Bilinear }

    public enum TextureWrapMode { Repeat }

    public class Texture2D : Object
    {
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; }
        public int height { get; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }

        /// <summary>Rows from the bottom: index y * width + x.</summary>
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);

        public Color GetPixel(int x, int y) => pixels[y * width + x];

        /// <summary>Would upload the pixels to the graphics card; there is none, so nothing moves.</summary>
        public void Apply() { }

        /// <summary>A real PNG, top row first, 8-bit RGBA.</summary>
        public byte[] EncodeToPNG()
        {
            var data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    int at = ((height - 1 - y) * width + x) * 4;
                    data[at] = ToByte(c.r);
                    data[at + 1] = ToByte(c.g);
                    data[at + 2] = ToByte(c.b);
                    data[at + 3] = ToByte(c.a);
                }
            }
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        private static byte ToByte(float f) => (byte)MathF.Round(Mathf.Clamp01(f) * 255);
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float near = 0.3f;
        [SerializeField] private float fieldOfView = 60;

        public float nearClipPlane { get => near; set => near = value; }
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;

        /// <summary>Perspective projection from this camera's transform: x and y in pixels, z the distance ahead.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = position.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            float nx = position.x / pixelWidth * 2 - 1;
            float ny = position.y / pixelHeight * 2 - 1;
            Quaternion r = transform.rotation;
            return transform.position + r * Vector3.forward * position.z
                + r * Vector3.right * (nx * halfWidth) + r * Vector3.up * (ny * halfHeight);
        }
    }

    public enum ParticleSystemStopAction { None, Destroy }

    /// <summary>Emits nothing: it plays for main.duration of game time, then carries out main.stopAction.</summary>
    public class ParticleSystem : Behaviour
    {
        [SerializeField] private float duration = 5;
        [SerializeField] private ParticleSystemStopAction stopAction;
        private float played;

        public MainModule main => new(this);

        private void Update()
        {
            played += Time.deltaTime;
            if (played >= duration && stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
        }

        public readonly struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public float duration { set => system.duration = value; }
            public ParticleSystemStopAction stopAction { set => system.stopAction = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;
        internal AnimatorStateInfo(string state) => this.state = state;
        public bool IsName(string name) => name == state;
    }

    /// <summary>No clips, so parameters drive nothing: every layer stays in "Default"; animation events come from the host.</summary>
    public class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new("Default");
    }
}

namespace UnityEngine.Rendering
{
    public enum IndexFormat { UInt16, UInt32 }
}
