// Stand-in for Unity's rendering types (UnityEngine): Renderer, MeshRenderer, MeshFilter, Mesh,
// Material, Texture, Texture2D, LineRenderer, Projector. Nothing is drawn; they keep the state the
// scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// A Texture2D is only ever a named blank made inside the library here; Unity's Texture2D
        /// has a public constructor taking a width and height.
        /// </summary>
        internal Texture2D(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Texture> FTextures = new Dictionary<string, Texture>();

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (KeyValuePair<string, Texture> kv in source.FTextures) FTextures[kv.Key] = kv.Value;
        }

        internal Material(string name) { this.name = name; }

        public void SetTexture(string propertyName, Texture texture) { FTextures[propertyName] = texture; }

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
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading or writing mesh goes straight to sharedMesh in this stub, while Unity's
        /// MeshFilter.mesh makes a copy of the shared mesh for this filter on first read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    /// <summary>Keeps the points and width of the line.</summary>
    public class LineRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f;
        readonly List<Vector3> FPoints = new List<Vector3>();

        public void SetVertexCount(int count)
        {
            while (FPoints.Count > count) FPoints.RemoveAt(FPoints.Count - 1);
            while (FPoints.Count < count) FPoints.Add(Vector3.zero);
        }

        public void SetPosition(int index, Vector3 position) { FPoints[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Projector : Behaviour
    {
        public Material material;
    }
}
