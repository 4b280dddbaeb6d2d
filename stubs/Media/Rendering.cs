// Stand-in for Unity's renderers, Material, Shader, Texture/Texture2D, Sprite, Mesh/MeshFilter and Light: nothing is drawn, what is set is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();

        Shader() { }

        /// <summary>Every non-empty name finds a shader; an empty or null name finds none.</summary>
        public static Shader Find(string name)
        {
            // Unity returns null when no loaded shader has the name, and the same shader object on
            // every call; here each call makes a new one.
            return string.IsNullOrEmpty(name) ? null : new Shader { name = name };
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
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly HashSet<string> keywords = new HashSet<string>();
        int queue = -1;
        internal Renderer instanceOwner;

        /// <summary>The main color (_Color); white until set.</summary>
        public Color color = Color.white;

        public Material(Shader shader) { name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            queue = source.queue;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
            keywords.UnionWith(source.keywords);
        }

        /// <summary>-1 means the shader's own queue (Geometry, 2000), which the getter then reports.</summary>
        public int renderQueue
        {
            // Unity reports the queue of the material's actual shader; this stub takes 2000 for
            // every shader.
            get { return queue >= 0 ? queue : 2000; }
            set { queue = value < 0 ? -1 : value; }
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(Shader.PropertyToID(name), out v) ? v : 0f; }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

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
            // Set-only here, while Unity's sharedMaterials can also be read.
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
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = Math.Max(0, width);
            this.height = Math.Max(0, height);
            pixels = new Color[this.width * this.height];
        }

        public int width { get; }
        public int height { get; }

        /// <summary>The block of pixels, row by row from the bottom-left corner.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("Texture2D.GetPixels: block is outside the texture");
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: array size is wrong");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Empty here; in Unity, Apply uploads the changed pixels to the GPU.
        /// </summary>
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
            // The pivot is ignored here; Unity keeps it as the sprite's pivot.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public sealed class Mesh : Object { }

    /// <summary>Holds its mesh (no per-filter copy is made).</summary>
    public class MeshFilter : Component
    {
        /// <summary>
        /// Unity instead copies the shared mesh for this filter the first time mesh is read.
        /// </summary>
        public Mesh mesh;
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
    public enum BlendMode { One = 1, OneMinusSrcAlpha = 10 }
}
