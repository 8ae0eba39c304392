// Stand-in for Unity's Resources and asset types (TextAsset, Texture2D, Sprite, AudioClip, Font, Material, Shader, Mesh), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class TextAsset : Object
    {
        internal byte[] _bytes = new byte[0];
        public string text => Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
        public byte[] bytes => _bytes;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public TextureFormat format => TextureFormat.RGBA32;
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) => Color.clear;
        public void SetPixels(Color[] c) { }
        public Color[] GetPixels() => new Color[width * height];
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool LoadImage(byte[] data) => false;
        public byte[] EncodeToPNG() => new byte[0];
        public void Resize(int w, int h) { width = w; height = h; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit, 0), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
        public Sprite() { texture = new Texture2D(); rect = new Rect(0, 0, 64, 64); pivot = new Vector2(32, 32); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public class AudioClip : Object
    {
        public float length => 0f;
        public int samples => 0;
        public int channels => 1;
        public int frequency => 44100;
        public bool isReadyToPlay => true;
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize => 16;
        public bool dynamic => true;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; mainTexture = source?.mainTexture; }
        public Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public void SetColor(string p, Color c) => _props[p] = c;
        public Color GetColor(string p) => _props.TryGetValue(p, out var v) ? (Color)v : Color.white;
        public void SetFloat(string p, float f) => _props[p] = f;
        public float GetFloat(string p) => _props.TryGetValue(p, out var v) ? (float)v : 0f;
        public void SetTexture(string p, Texture t) => _props[p] = t;
        public Texture GetTexture(string p) => _props.TryGetValue(p, out var v) ? (Texture)v : null;
        public bool HasProperty(string p) => _props.ContainsKey(p);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() => normals = vertices.Select(v => Vector3.back).ToArray();
        public void Optimize() { }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (_cache.TryGetValue((path, type), out var hit) && hit) return hit;
            var file = FindFile(path);
            Object o;
            if (type == typeof(TextAsset) || type == typeof(Object) && file != null) o = file == null ? null : ReadText(file);
            else o = MakeBlank(type == typeof(Object) ? Guess(path) : type, Path.GetFileName(path));
            if (o != null) _cache[(path, type)] = o;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(TextAsset));
        public static Object[] LoadAll(string path, Type type)
        {
            if (!type.IsAssignableFrom(typeof(TextAsset))) return (Object[])Array.CreateInstance(type, 0);
            var dir = Path.Combine(Root, (path ?? "").Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).Select(ReadText).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object o) { }

        static string FindFile(string path)
        {
            var full = Path.Combine(Root, path);
            if (File.Exists(full)) return full;
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        static TextAsset ReadText(string file) => new TextAsset { name = Path.GetFileNameWithoutExtension(file), _bytes = File.ReadAllBytes(file) };

        // Untyped Load of art that has no file: the kind is told by the path, as the game's folders name it.
        static Type Guess(string path)
        {
            var p = path.ToLowerInvariant();
            if (p.Contains("audio") || p.Contains("sound") || p.Contains("music")) return typeof(AudioClip);
            if (p.Contains("skin")) return typeof(GUISkin);
            if (p.Contains("font")) return typeof(Font);
            if (p.Contains("material")) return typeof(Material);
            if (p.Contains("background") || p.Contains("texture") || p.Contains("image") || p.Contains("icon")) return typeof(Texture2D);
            return typeof(GameObject);
        }

        // A blank placeholder of an art type, or an empty prefab for a GameObject / component type.
        internal static Object MakeBlank(Type type, string name)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true, typeof(Transform)) { _placeholder = true };
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (type == typeof(Texture) || type == typeof(Object)) type = typeof(Texture2D);
            if (type.IsAbstract || type == typeof(TextAsset)) return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        internal static void Reset() => _cache.Clear();
    }
}
