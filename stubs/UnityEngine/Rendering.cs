// Stand-in for Unity's rendering types (UnityEngine): Renderer, MeshRenderer, MeshFilter, Mesh,
// Material, Texture, Texture2D, Shader, LineRenderer, Projector. Nothing is drawn; they keep the state
// the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader(string name) { this.name = name; }
        public static Shader Find(string name) { return new Shader(name); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        readonly Dictionary<string, Texture> FTextures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            foreach (KeyValuePair<string, Texture> kv in source.FTextures) FTextures[kv.Key] = kv.Value;
        }

        internal Material(string name) { this.name = name; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string propertyName, Texture texture) { FTextures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return FTextures.TryGetValue(propertyName, out t) ? t : null;
        }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Mesh : Object
    {
        public Mesh() { }
        internal Mesh(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;
        Material FShared;
        bool FInstanced;

        public Material sharedMaterial
        {
            get { return FShared; }
            set { FShared = value; FInstanced = false; }
        }

        /// <summary>This renderer's own material: a copy of the shared one made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!FInstanced)
                {
                    FShared = FShared == null ? new Material("Default-Diffuse") : new Material(FShared) { name = FShared.name + " (Instance)" };
                    FInstanced = true;
                }
                return FShared;
            }
            set { FShared = value; FInstanced = true; }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] sharedMaterials
        {
            get { return FShared == null ? new Material[0] : new Material[] { FShared }; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    /// <summary>Keeps the points of the line.</summary>
    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        readonly List<Vector3> FPoints = new List<Vector3>();

        public int positionCount { get { return FPoints.Count; } }

        public void SetVertexCount(int count)
        {
            while (FPoints.Count > count) FPoints.RemoveAt(FPoints.Count - 1);
            while (FPoints.Count < count) FPoints.Add(Vector3.zero);
        }

        public void SetPosition(int index, Vector3 position) { FPoints[index] = position; }
        public Vector3 GetPosition(int index) { return FPoints[index]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Projector : Behaviour
    {
        public Material material;
        public bool orthographic;
        public float orthographicSize = 10f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.1f, farClipPlane = 100f;
    }
}
