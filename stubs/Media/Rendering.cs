// Stand-in for Unity's renderers, Material, Shader, Texture/Texture2D, Sprite, Mesh/MeshFilter and Light: nothing is drawn, what is set is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        Shader() { }

        /// <summary>Default render queue of the shader (Geometry).</summary>
        public int renderQueue { get { return 2000; } }

        /// <summary>Every non-empty name finds a shader (the same one each time); an empty or null name finds none.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Shader s;
            if (!loaded.TryGetValue(name, out s) || s == null)
            {
                s = new Shader { name = name };
                loaded[name] = s;
            }
            return s;
        }

        /// <summary>The same id for the same name for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            int id;
            if (!propertyIds.TryGetValue(name, out id))
            {
                id = propertyIds.Count + 1;
                propertyIds[name] = id;
            }
            return id;
        }

        internal static void EngineReset() { loaded.Clear(); }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
        readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        readonly HashSet<string> keywords = new HashSet<string>();
        int queue = -1;
        internal Renderer instanceOwner;

        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            queue = source.queue;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }

        /// <summary>The main color (_Color); white until set.</summary>
        public Color color
        {
            get { Color c; return colors.TryGetValue(Shader.PropertyToID("_Color"), out c) ? c : Color.white; }
            set { SetColor("_Color", value); }
        }

        /// <summary>-1 means the shader's own queue, which the getter then reports.</summary>
        public int renderQueue
        {
            get { return queue >= 0 ? queue : (shader != null ? shader.renderQueue : 2000); }
            set { queue = value < 0 ? -1 : value; }
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { float v; return floats.TryGetValue(nameID, out v) ? v : 0f; }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }

        public void SetColor(string name, Color value) { colors[Shader.PropertyToID(name)] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(Shader.PropertyToID(name), out c) ? c : default(Color); }

        public void SetTexture(string name, Texture value) { textures[Shader.PropertyToID(name)] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(Shader.PropertyToID(name), out t) ? t : null; }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    /// <summary>
    /// Renderer.material and .materials give this renderer its own copies of the shared materials
    /// the first time they are read (named "... (Instance)"), as Unity does; sharedMaterial(s) do not copy.
    /// </summary>
    public class Renderer : Component
    {
        Material[] shared = new Material[0];

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get { if (shared.Length == 0) return null; Instance(0); return shared[0]; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get { for (int i = 0; i < shared.Length; i++) Instance(i); return (Material[])shared.Clone(); }
            set { sharedMaterials = value; }
        }

        void Instance(int i)
        {
            Material m = shared[i];
            if (m == null || ReferenceEquals(m.instanceOwner, this)) return;
            shared[i] = new Material(m) { name = m.name + " (Instance)", instanceOwner = this };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Texture : Object
    {
        protected Texture() { }

        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        int w, h;

        public Texture2D(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color[w * h];
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        /// <summary>The block of pixels, row by row from the bottom-left corner.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
                throw new ArgumentException("Texture2D.GetPixels: block is outside the texture");
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * w + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: array size is wrong");
            Array.Copy(colors, pixels, pixels.Length);
        }

        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }

        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Mesh : Object
    {
        public Mesh() { }
    }

    /// <summary>mesh and sharedMesh are the same mesh here (no per-filter copy is made).</summary>
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5,
        OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10
    }
}
