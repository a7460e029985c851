// Stand-in for the engine's Shader, Material, Mesh, Renderer, MeshFilter, Sprite and StaticBatchingUtility (UnityEngine): plain data.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader with that name, unlike Unity, which returns null when no
        /// shader is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    // A property bag: colours, floats and texture offsets, keyed by property name.
    public class Material : Object
    {
        [SerializeField] List<string> m_Keys = new List<string>();
        [SerializeField] List<Vector4> m_Values = new List<Vector4>();

        Material() { }
        public Material(Shader shader) { name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name;
            m_Keys.AddRange(source.m_Keys);
            m_Values.AddRange(source.m_Values);
        }

        bool TryGet(string key, out Vector4 v)
        {
            int i = m_Keys.IndexOf(key);
            v = i >= 0 ? m_Values[i] : Vector4.zero;
            return i >= 0;
        }
        void Set(string key, Vector4 v)
        {
            int i = m_Keys.IndexOf(key);
            if (i >= 0) m_Values[i] = v; else { m_Keys.Add(key); m_Values.Add(v); }
        }

        public Color GetColor(string name) => TryGet("c" + name, out var v) ? (Color)v : Color.clear;
        public void SetColor(string name, Color value) => Set("c" + name, value);
        public Vector2 GetTextureOffset(string name) => TryGet("o" + name, out var v) ? (Vector2)v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) => Set("o" + name, value);
    }

    public class Mesh : Object
    {
        [SerializeField] List<Vector2> m_UV = new List<Vector2>();

        public Mesh() { }

        /// <summary>
        /// Only channel 0 is stored; other channels read back empty and writes to them are dropped,
        /// unlike Unity.
        /// </summary>
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); if (channel == 0) uvs.AddRange(m_UV); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) m_UV = new List<Vector2>(uvs); }

        internal Mesh Copy() => new Mesh { name = name + " Instance", m_UV = new List<Vector2>(m_UV) };
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [System.NonSerialized] Mesh instance;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        // The first read makes this filter's own copy of the shared mesh, as the engine does.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !ReferenceEquals(m_Mesh, instance)) m_Mesh = instance = m_Mesh.Copy();
                return m_Mesh;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [System.NonSerialized] Material[] instances = new Material[0];

        /// <summary>
        /// Read-only here, unlike Unity, where enabled can be set.
        /// </summary>
        public bool enabled => m_Enabled;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials => (Material[])m_Materials.Clone();

        // Reading material(s) gives this renderer its own copies, as the engine does.
        public Material material { get => Instance(0); set => sharedMaterial = value; }
        public Material[] materials
        {
            get
            {
                var r = new Material[m_Materials.Length];
                for (int i = 0; i < r.Length; i++) r[i] = Instance(i);
                return r;
            }
        }

        Material Instance(int i)
        {
            if (i >= m_Materials.Length || m_Materials[i] == null) return null;
            if (instances.Length != m_Materials.Length) System.Array.Resize(ref instances, m_Materials.Length);
            if (!ReferenceEquals(m_Materials[i], instances[i]))
                m_Materials[i] = instances[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            return m_Materials[i];
        }
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object
    {
        Sprite() { }
        /// <summary>
        /// Ignores all its arguments, unlike Unity, which builds the sprite from the texture,
        /// rectangle and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite();
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Empty, unlike Unity, which combines the child meshes for static batching.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }
}
