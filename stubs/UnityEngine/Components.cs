// Stand-in for Unity's built-in components (Camera, renderers, particles, audio, animator, colliders, Physics/Physics2D, Canvas), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The object tagged MainCamera or named "Main Camera"; a blank scene gets a placeholder one.
        public static Camera main
        {
            get
            {
                var cams = Scene.All.Where(g => g.activeInHierarchy && (g.tag == "MainCamera" || g.name == "Main Camera")).Select(g => g.Own(typeof(Camera)) as Camera).Where(c => c != null && c.enabled);
                var cam = cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
                if (cam != null) return cam;
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera. Here
                // an object named "Main Camera" also counts, and if neither exists a placeholder
                // is found or made, so the result is not null.
                var go = GameObject.Find("Main Camera");
                go.tag = "MainCamera";
                return go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
            }
        }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// Setting aspect is ignored here, whereas Unity keeps the set ratio until ResetAspect.
        /// </summary>
        public float aspect { get => (float)Screen.width / Screen.height; set { } }

        // A plain orthographic mapping: the camera's x/y at the screen's centre, orthographicSize half the screen height in world units.
        float Scale => orthographicSize * 2f / Screen.height;
        /// <summary>
        /// Camera rotation and perspective are ignored here, unlike Unity's cameras.
        /// </summary>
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
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public Material material { get => _material ?? (_material = new Material()); set => _material = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>
        /// These bounds have zero size here, whereas Unity's come from what the renderer draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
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

    public class ParticleSystemRenderer : Renderer { }

    // Particles are not drawn here: Play and Stop have nothing to do.
    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public void Play() { }
        public void Stop() { }
    }

    // Sound plays silently: a clip lasts 0 seconds here, so a source is never left playing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying => false;
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float minDistance { get; set; } = 1f;
        public void Play() { }
        public void Stop() { }
        public void Pause() { }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    // Animations have no clips here: the current state counts as played through.
    public class Animator : Behaviour
    {
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = 1f };
    }

    public class Canvas : Behaviour { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.position, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), size.z * Math.Abs(s.z))); } }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        protected virtual Vector2 Size => Vector2.one;
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Size.x * Math.Abs(s.x), Size.y * Math.Abs(s.y), 0));
            }
        }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        protected override Vector2 Size => size;
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A circle is tested as its bounding square, so a point near a corner hits here but not in
        /// Unity.
        /// </summary>
        protected override Vector2 Size => Vector2.one * (radius * 2);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    // 2D queries test the colliders' bounds; at the runner's pointer, the pointed object's colliders come first.
    public static class Physics2D
    {
        const int DefaultRaycastLayers = -5;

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

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            if (a > b) { var x = a; a = b; b = x; }
            t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
            return t0 <= t1;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // When the origin is within about half a screen pixel of the pointer, the pointed
            // object's colliders go first with distance 0, whatever their real distance. Unity
            // orders every hit by distance alone.
            var hits = Pointed(origin, origin, layerMask).Select(c => new RaycastHit2D { collider = c }).ToList();
            var dir = direction.normalized;
            var found = new List<RaycastHit2D>();
            foreach (var c in Live(layerMask))
            {
                if (hits.Any(h => h.collider == c)) continue;
                var b = c.bounds;
                float t0 = 0, t1 = distance;
                if (Slab(origin.x, dir.x, b.min.x, b.max.x, ref t0, ref t1) && Slab(origin.y, dir.y, b.min.y, b.max.y, ref t0, ref t1))
                    found.Add(new RaycastHit2D { collider = c, distance = t0 });
            }
            hits.AddRange(found.OrderBy(h => h.distance));
            return hits.ToArray();
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

        public static Collider2D[] OverlapAreaAll(Vector2 a, Vector2 b)
        {
            var res = Pointed(a, b, DefaultRaycastLayers).ToList();
            float x0 = Math.Min(a.x, b.x), x1 = Math.Max(a.x, b.x), y0 = Math.Min(a.y, b.y), y1 = Math.Max(a.y, b.y);
            foreach (var c in Live(DefaultRaycastLayers))
            {
                var bb = c.bounds;
                if (!res.Contains(c) && bb.min.x <= x1 && bb.max.x >= x0 && bb.min.y <= y1 && bb.max.y >= y0) res.Add(c);
            }
            return res.ToArray();
        }
    }

    // 3D ray test against the 3D colliders' bounds.
    public static class Physics
    {
        /// <summary>
        /// Each collider counts as the box from its bounds property, which ignores rotation,
        /// whereas Unity tests the collider's real shape.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
        {
            var ray = new Ray(origin, direction);
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float t0 = 0, t1 = distance;
                bool ok = true;
                for (int i = 0; i < 3 && ok; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (Math.Abs(d) < 1e-8f) { ok = o >= b.min[i] && o <= b.max[i]; continue; }
                    float a = (b.min[i] - o) / d, e = (b.max[i] - o) / d;
                    if (a > e) { var x = a; a = e; e = x; }
                    t0 = Math.Max(t0, a); t1 = Math.Min(t1, e); ok = t0 <= t1;
                }
                if (ok) return true;
            }
            return false;
        }
    }
}
