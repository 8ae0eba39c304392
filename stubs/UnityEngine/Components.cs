// Stand-in for Unity's built-in components (Camera, renderers, particles, audio, animation, colliders, Physics/Physics2D, Canvas), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var cams = Scene.All.Where(g => g.activeInHierarchy && (g.tag == "MainCamera" || g.name == "Main Camera")).Select(g => g.Own(typeof(Camera)) as Camera).Where(c => c != null && c.enabled);
                var cam = cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
                if (cam != null) return cam;
                var go = GameObject.Find("Main Camera");
                go.tag = "MainCamera";
                return go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
            }
        }
        public static Camera current => main;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => (float)Screen.width / Screen.height; set { } }
        public RenderTexture targetTexture { get; set; }

        // A plain orthographic mapping: the camera's x/y at the screen's centre, orthographicSize half the height in world units.
        float Scale => orthographicSize * 2f / Screen.height;
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / Scale + Screen.width / 2f, (p.y - c.y) / Scale + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) * Scale + c.x, (p.y - Screen.height / 2f) * Scale + c.y, c.z + p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(ViewportToScreenPoint(p));
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) => ScreenToViewportPoint(WorldToScreenPoint(p));
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        public Ray ViewportPointToRay(Vector3 p) => ScreenPointToRay(ViewportToScreenPoint(p));
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
        Material _material;
        public Material sharedMaterial { get => material; set => material = value; }
        public Material[] materials { get => new[] { material }; set => _material = value?.FirstOrDefault(); }
        public Material[] sharedMaterials { get => materials; set => materials = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var b = sprite.bounds;
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(b.center), new Vector3(b.size.x * Math.Abs(s.x), b.size.y * Math.Abs(s.y), b.size.z));
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        public void SetPosition(int i, Vector3 p) { }
        public void SetVertexCount(int n) { }
        public void SetWidth(float a, float b) { }
        public void SetColors(Color a, Color b) { }
    }
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Font font { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
    }
    public enum TextAlignment { Left, Center, Right }

    public class ParticleSystem : Component
    {
        bool _playing;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float playbackSpeed { get; set; } = 1f;
        public float time { get; set; }
        public int particleCount => 0;
        public bool isPlaying => _playing;
        public bool isStopped => !_playing;
        public bool isPaused => false;
        public void Play() => _playing = true;
        public void Play(bool withChildren) => _playing = true;
        public void Stop() => _playing = false;
        public void Stop(bool withChildren) => _playing = false;
        public void Pause() => _playing = false;
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // Sound plays silently: a clip lasts 0 seconds here, so a source is never left playing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying => false;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float time { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerVolume { get; set; }
        public void Play() { time = 0; }
        public void Play(ulong delay) { time = 0; }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { time = 0; }
        public void Pause() { }
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p, float v) { }
    }

    public struct AnimatorStateInfo
    {
        internal float _time;
        internal string _name;
        public float normalizedTime => _time;
        public float length => 0f;
        public bool loop => false;
        public int nameHash => _name?.GetHashCode() ?? 0;
        public bool IsName(string name) => _name == name;
        public bool IsTag(string tag) => false;
    }

    // Animations have no clips here: a state counts as played through at once.
    public class Animator : Behaviour
    {
        string _state;
        readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { _time = 1f, _name = _state };
        public void Play(string state) => _state = state;
        public void Play(string state, int layer) => _state = state;
        public void Play(string state, int layer, float normalizedTime) => _state = state;
        public void SetTrigger(string name) => _params[name] = true;
        public void ResetTrigger(string name) => _params.Remove(name);
        public void SetBool(string name, bool v) => _params[name] = v;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float v) => _params[name] = v;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int v) => _params[name] = v;
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) && v is int i ? i : 0;
    }

    public class Animation : Behaviour
    {
        public bool isPlaying => false;
        public bool playAutomatically { get; set; } = true;
        public bool Play() => true;
        public bool Play(string name) => true;
        public void Stop() { }
        public void Stop(string name) { }
        public bool IsPlaying(string name) => false;
        public void CrossFade(string name) { }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
    }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z * Math.Abs(s.z))); } }
    }
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * (radius * 2 * Math.Abs(transform.lossyScale.x)));
    }
    public class MeshCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        protected virtual Vector2 Size => Vector2.one;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = Size;
                return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }
        public bool OverlapPoint(Vector2 p) { var b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        protected override Vector2 Size => size;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        protected override Vector2 Size => Vector2.one * (radius * 2);
    }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = new Vector2[0];
        protected override Vector2 Size
        {
            get
            {
                if (points.Length == 0) return Vector2.zero;
                float x0 = points.Min(p => p.x), x1 = points.Max(p => p.x), y0 = points.Min(p => p.y), y1 = points.Max(p => p.y);
                return new Vector2(x1 - x0, y1 - y0);
            }
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => name == "Default" ? 0 : name == "UI" ? 5 : -1;
        public static string LayerToName(int layer) => layer == 0 ? "Default" : layer == 5 ? "UI" : "";
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public float fraction { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    // 2D queries test the colliders' bounds; at the runner's pointer, the pointed object's colliders come first.
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        static IEnumerable<Collider2D> Live(int mask) => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (mask & (1 << c.gameObject.layer)) != 0);

        static IEnumerable<Collider2D> Pointed(Vector2 a, Vector2 b, int mask)
        {
            var go = StandInPlayer.PointedObject;
            if (go == null || !go.activeInHierarchy) yield break;
            var cam = Camera.main;
            var p = (Vector2)cam.ScreenToWorldPoint(Input.mousePosition);
            float e = Math.Max(1e-3f, cam.orthographicSize / Screen.height);
            if (p.x < Math.Min(a.x, b.x) - e || p.x > Math.Max(a.x, b.x) + e || p.y < Math.Min(a.y, b.y) - e || p.y > Math.Max(a.y, b.y) + e) yield break;
            foreach (var c in go.GetComponentsInChildren<Collider2D>()) if (c.enabled && (mask & (1 << c.gameObject.layer)) != 0) yield return c;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in Pointed(origin, origin, layerMask)) hits.Add(new RaycastHit2D { collider = c, point = origin, fraction = 0 });
            var dir = direction.normalized;
            var found = new List<RaycastHit2D>();
            foreach (var c in Live(layerMask))
            {
                if (hits.Any(h => h.collider == c)) continue;
                var b = c.bounds;
                float t0 = 0, t1 = distance;
                if (!Slab(origin.x, dir.x, b.min.x, b.max.x, ref t0, ref t1) || !Slab(origin.y, dir.y, b.min.y, b.max.y, ref t0, ref t1)) continue;
                found.Add(new RaycastHit2D { collider = c, point = origin + dir * t0, distance = t0 });
            }
            hits.AddRange(found.OrderBy(h => h.distance));
            return hits.ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { var x = a; a = b; b = x; }
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static Collider2D OverlapPoint(Vector2 point) => OverlapAreaAll(point, point).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point) => OverlapAreaAll(point, point);
        public static Collider2D OverlapArea(Vector2 a, Vector2 b) => OverlapAreaAll(a, b).FirstOrDefault();
        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b) => OverlapAreaAll(a, b, DefaultRaycastLayers);
        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b, int layerMask)
        {
            var res = Pointed(a, b, layerMask).ToList();
            float x0 = Math.Min(a.x, b.x), x1 = Math.Max(a.x, b.x), y0 = Math.Min(a.y, b.y), y1 = Math.Max(a.y, b.y);
            foreach (var c in Live(layerMask))
            {
                var bb = c.bounds;
                if (!res.Contains(c) && bb.min.x <= x1 && bb.max.x >= x0 && bb.min.y <= y1 && bb.max.y >= y0) res.Add(c);
            }
            return res.ToArray();
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) => Raycast(new Ray(origin, direction), out _, distance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) => Raycast(ray, out hit, distance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float t = 0, t1 = distance;
                bool ok = true;
                for (int i = 0; i < 3 && ok; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-8f) { ok = o >= b.min[i] && o <= b.max[i]; continue; }
                    float a = (b.min[i] - o) / d, e = (b.max[i] - o) / d;
                    if (a > e) { var x = a; a = e; e = x; }
                    t = Math.Max(t, a); t1 = Math.Min(t1, e); ok = t <= t1;
                }
                if (ok && t < best) { best = t; hit = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t }; }
            }
            return hit.collider != null;
        }
    }
}
