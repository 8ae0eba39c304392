// Stand-in for Unity's Resources and asset types (TextAsset, Texture2D, Sprite, AudioClip, Font, Material, Shader, Mesh), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureWrapMode { Clamp }

    public class TextAsset : Object
    {
        internal byte[] _bytes = new byte[0];
        public string text => Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
    }

    // Art is blank: a texture is 64 x 64 and draws nothing.
    public class Texture : Object
    {
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; } = new Texture2D();
        public Rect rect { get; private set; } = new Rect(0, 0, 64, 64);
        Vector2 _pivot = new Vector2(32, 32);
        float _pixelsPerUnit = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - _pivot.x) / _pixelsPerUnit, (rect.height / 2 - _pivot.y) / _pixelsPerUnit, 0), new Vector3(rect.width / _pixelsPerUnit, rect.height / _pixelsPerUnit, 0.2f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, _pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture?.name ?? "" };
    }

    public class AudioClip : Object { }

    public class Font : Object { }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
        // Nothing is drawn here: a shader colour has nowhere to go.
        public void SetColor(string property, Color c) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }
        // Nothing draws a mesh here: it has no bounds or normals to work out.
        public void RecalculateBounds() { }
        public void RecalculateNormals() { }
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
        static Object[] LoadAll(string path, Type type)
        {
            // Only text files are read, so a type that a TextAsset cannot be cast to, such as
            // Sprite or AudioClip, always gives an empty array, unlike Unity, which loads every
            // asset of that type in the folder.
            if (!type.IsAssignableFrom(typeof(TextAsset))) return (Object[])Array.CreateInstance(type, 0);
            var dir = Path.Combine(Root, (path ?? "").Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).Select(ReadText).ToArray();
        }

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
