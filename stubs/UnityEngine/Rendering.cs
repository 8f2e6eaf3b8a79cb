// Stand-in for the Unity engine's rendering types (Renderer, MeshRenderer, MeshFilter, Mesh, Material, MaterialPropertyBlock,
// Shader, Texture, Texture2D, Sprite, ParticleSystem, ShadowCastingMode). Nothing is drawn: these only keep what is set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();

        // the same Shader object for the same name, so shaders compare by name
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity returns null for a shader it cannot find; here any non-null name gives a
            // shader, made on first use.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static float GetGlobalFloat(int id) => globalFloats.TryGetValue(id, out float f) ? f : 0f;
        public static void SetGlobalFloat(int id, float value) => globalFloats[id] = value;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        internal readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        internal readonly HashSet<string> disabledPasses = new HashSet<string>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; mainTexture = source.mainTexture;
            colors = new Dictionary<int, Color>(source.colors);
            floats = new Dictionary<int, float>(source.floats);
            disabledPasses = new HashSet<string>(source.disabledPasses);
        }
        public Material() : this((Shader)null) { }

        /// <summary>
        /// Unity answers from the shader's declared properties; here only a property already set by
        /// SetColor or SetFloat counts.
        /// </summary>
        public bool HasProperty(int id) => colors.ContainsKey(id) || floats.ContainsKey(id);
        public Color GetColor(int id) => colors.TryGetValue(id, out Color c) ? c : default;
        public void SetColor(int id, Color value) => colors[id] = value;
        public float GetFloat(int id) => floats.TryGetValue(id, out float f) ? f : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public void SetFloat(int id, float value) => floats[id] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetShaderPassEnabled(string passName, bool enabled) { if (enabled) disabledPasses.Remove(passName); else disabledPasses.Add(passName); }
        public bool GetShaderPassEnabled(string passName) => !disabledPasses.Contains(passName);
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int id, float value) => floats[id] = value;
        internal MaterialPropertyBlock Copy()
        {
            var b = new MaterialPropertyBlock();
            foreach (var kv in floats) b.floats[kv.Key] = kv.Value;
            return b;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        Material[] sharedMaterialsList = new Material[0];
        [NonSerialized] readonly HashSet<Material> instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<int, MaterialPropertyBlock> blocks = new Dictionary<int, MaterialPropertyBlock>();

        public Material[] sharedMaterials { get => (Material[])sharedMaterialsList.Clone(); set => sharedMaterialsList = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material sharedMaterial
        {
            get => sharedMaterialsList.Length > 0 ? sharedMaterialsList[0] : null;
            set { if (sharedMaterialsList.Length == 0) sharedMaterialsList = new Material[1]; sharedMaterialsList[0] = value; }
        }

        // like Unity: reading material(s) gives this renderer its own copies, named "<name> (Instance)"
        Material Instance(int i)
        {
            var m = sharedMaterialsList[i];
            if (m == null || instances.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            instances.Add(copy);
            return sharedMaterialsList[i] = copy;
        }
        public Material material
        {
            get => sharedMaterialsList.Length > 0 ? Instance(0) : null;
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < sharedMaterialsList.Length; i++) Instance(i); return sharedMaterials; }
            set => sharedMaterials = value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => blocks[-1] = properties?.Copy();
        public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex) => blocks[materialIndex] = properties?.Copy();
    }

    public class MeshRenderer : Renderer
    {
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        [NonSerialized] bool ownMesh; // a copy made by Instantiate does not own the mesh
                                      // like Unity: reading mesh gives this filter its own copy
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || ownMesh) return sharedMesh;
                ownMesh = true;
                return sharedMesh = new Mesh
                {
                    name = sharedMesh.name + " Instance",
                    vertices = (Vector3[])sharedMesh.vertices.Clone(),
                    colors = (Color[])sharedMesh.colors.Clone()
                };
            }
            set { sharedMesh = value; ownMesh = true; }
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        /// <summary>
        /// In Unity isPlaying turns false once a non-looping system finishes; here it stays true
        /// until Stop.
        /// </summary>
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
