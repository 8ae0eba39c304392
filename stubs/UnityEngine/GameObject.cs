// Stand-in for Unity's GameObject and its scene bookkeeping (find, placeholders, clone, destroy), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _keep, _placeholder, _asset;
        Transform _transform;

        public GameObject(string name) : this(name, false, typeof(Transform)) { }
        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            _asset = asset;
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform._go = this;
            _components.Add(_transform);
            if (!asset) Scene.All.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => !_asset && !_dead && _activeSelf && (_transform._parent == null || _transform._parent._go.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Scene.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Scene.Add(this, type, false);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in _components) if (type.IsInstanceOfType(c) && c.Alive) return c;
            // For a placeholder object a missing component is added on request, so the result is
            // not null as it would be in Unity.
            return _placeholder && !_dead ? Scene.AddBlank(this, type) : null;
        }
        internal Component Own(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && c.Alive);
        public T[] GetComponents<T>() => _components.Where(c => c is T && c.Alive).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        internal Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var t in transform.SelfAndDescendants())
                if (includeInactive || t._go.activeInHierarchy)
                {
                    var c = t._go.Own(type);
                    if (c != null) return c;
                }
            return _placeholder ? Own(type) ?? Scene.AddBlank(this, type) : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.SelfAndDescendants()
            .Where(t => includeInactive || t._go.activeInHierarchy).SelectMany(t => t._go.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (var t = transform; t != null; t = t._parent)
            {
                var c = t._go.Own(type);
                if (c != null) return c;
            }
            return _placeholder ? Scene.AddBlank(this, type) : null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Scene.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

        public static GameObject Find(string name) => Scene.Find(name);
        /// <summary>
        /// A tag that is not defined gives null here, whereas Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Scene.All.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    // The live scene: every GameObject, behaviours in creation order, destroy queue, placeholders.
    internal static class Scene
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        internal static readonly List<(Object, float)> Delayed = new List<(Object, float)>();
        internal static int Suspend;
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo Method(Type t, string name)
        {
            if (_methods.TryGetValue((t, name), out var m)) return m;
            for (var k = t; k != null && m == null; k = k.BaseType)
                m = k.GetMethods(Inst | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return _methods[(t, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(mb, null);
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool found = false;
            foreach (var c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || !c.Alive) continue;
                MethodInfo m = null;
                for (var k = c.GetType(); k != null && m == null; k = k.BaseType)
                {
                    var ms = k.GetMethods(Inst | BindingFlags.DeclaredOnly).Where(x => x.Name == name).ToList();
                    var none = ms.FirstOrDefault(x => x.GetParameters().Length == 0);
                    var one = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
                    m = value == null ? none ?? one : one ?? none;
                }
                if (m == null) continue;
                found = true;
                try
                {
                    var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            return found;
        }

        internal static Component Add(GameObject go, Type type, bool blank)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: bad type " + type);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.transform)) return go.transform;
                return go.transform.Replace(type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._go = go;
            go._components.Add(c);
            if (c is ParticleSystem && go.Own(typeof(Renderer)) == null) Add(go, typeof(ParticleSystemRenderer), false);
            // As in Unity, a 2D collider added beside a sprite takes the sprite's size.
            if (c is Collider2D col && (go.Own(typeof(SpriteRenderer)) as SpriteRenderer)?.sprite is Sprite sp)
            {
                col.offset = sp.bounds.center;
                if (col is BoxCollider2D box) box.size = sp.bounds.size;
                if (col is CircleCollider2D circle) circle.radius = Math.Max(sp.bounds.size.x, sp.bounds.size.y) / 2;
            }
            if (blank) FillBlanks(c, 0);
            if (c is MonoBehaviour mb)
            {
                Behaviours.Add(mb);
                Refresh(mb);
            }
            return c;
        }

        // A scene placeholder lacks a component the code asks for: add a blank one, as if the scene held it;
        // never a nested class, which no scene can hold (Unity attaches a scene's script by its own file).
        internal static Component AddBlank(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsNested) return null;
            var c = Add(go, type, true);
            if (c is SpriteRenderer sr) sr.sprite = new Sprite { name = go.name };
            // A scene's extra cameras (UI, particles, background) draw their own layer; the UI layer is 5.
            if (c is Camera cam && go.name != "Main Camera" && go.tag != "MainCamera") cam.cullingMask = 1 << 5;
            return c;
        }

        static void FillBlanks(Component c, int depth)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly) return;
            for (var k = c.GetType(); k != null && k.Assembly != typeof(Object).Assembly; k = k.BaseType)
                foreach (var f in k.GetFields(Inst | BindingFlags.DeclaredOnly))
                {
                    // Unity leaves the unset object references of an added script null. Here every
                    // null public or SerializeField field is filled instead: arrays are made
                    // empty, lists new, and Object references get blank placeholders, at most
                    // three levels deep.
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    object v = null;
                    if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (depth < 3 && typeof(Object).IsAssignableFrom(ft)) v = Blank(ft, f.Name, c.gameObject, depth);
                    if (v != null) f.SetValue(c, v);
                }
        }

        static Object Blank(Type t, string name, GameObject owner, int depth)
        {
            if (t == typeof(GameObject) || t == typeof(Object) || typeof(Component).IsAssignableFrom(t))
            {
                var go = new GameObject(name, owner._asset, typeof(Transform)) { _placeholder = true };
                go.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject) || t == typeof(Object)) return go;
                if (typeof(Transform).IsAssignableFrom(t)) return Add(go, t, false);
                if (t.IsAbstract || t.IsInterface) return null;
                var c = Add(go, t, false);
                FillBlanks(c, depth + 1);
                return c;
            }
            return Resources.MakeBlank(t, name);
        }

        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            var parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            GameObject inactive = null;
            foreach (var go in All)
            {
                if (go._dead || !Matches(go.transform, parts, rooted)) continue;
                if (go.activeInHierarchy) return go;
                if (go._placeholder && inactive == null) inactive = go;
            }
            if (inactive != null) return inactive;
            // Where Unity's GameObject.Find would give null, a matching inactive placeholder is
            // returned, or else the path is built from placeholders under a root named by the
            // first part. So a non-empty path never gives null.
            var root = All.FirstOrDefault(g => !g._dead && g.transform._parent == null && g.name == parts[0]) ?? new GameObject(parts[0]) { _placeholder = true };
            return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts.Skip(1))).gameObject;
        }

        static bool Matches(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t._parent)
                if (t == null || t._go.name != parts[i]) return false;
            return !rooted || t == null;
        }

        // Awake / OnEnable / OnDisable as the object's active state and the behaviour's enabled flag change.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (Suspend > 0 || mb._dead) return;
            var go = mb._go;
            if (!go.activeInHierarchy)
            {
                if (mb._live) { mb._live = false; Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                return;
            }
            if (!mb._awake) { mb._awake = true; Call(mb, "Awake"); }
            bool want = mb._enabled && go.activeInHierarchy && !mb._dead;
            if (want == mb._live) return;
            mb._live = want;
            Call(mb, want ? "OnEnable" : "OnDisable");
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
                foreach (var c in t._go._components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go._dead) return;
            foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
            {
                foreach (var c in t._go._components.ToArray())
                    if (c is MonoBehaviour) DestroyComponent(c);
                t._go._dead = true;
                foreach (var c in t._go._components) c._dead = true;
                All.Remove(t._go);
            }
            go.transform.SetParentRaw(null);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c._dead) return;
            // Destroying a Transform here destroys its whole object, whereas Unity refuses and
            // logs an error.
            if (c is Transform) { DestroyGameObject(c._go); return; }
            if (c is MonoBehaviour mb)
            {
                if (mb._live) { mb._live = false; Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                if (mb._awake) Call(mb, "OnDestroy");
                Behaviours.Remove(mb);
            }
            c._dead = true;
            c._go._components.Remove(c);
        }

        internal static void FlushDestroys()
        {
            foreach (var d in Delayed.Where(d => d.Item2 <= Time.time).ToList()) { Delayed.Remove(d); DestroyQueue.Add(d.Item1); }
            while (DestroyQueue.Count > 0)
            {
                var list = DestroyQueue.ToList();
                DestroyQueue.Clear();
                foreach (var o in list) Object.DestroyImmediate(o);
            }
        }

        const BindingFlags CloneFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || !original.Alive) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A copy made with MemberwiseClone is shallow, so reference fields stay shared
                // with the original, unlike Unity's serialized copy.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            Suspend++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map, pairs);
                root.name = srcGo.name + "(Clone)";
                foreach (var (s, d) in pairs) CopyFields(s, d, map);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
            }
            finally { Suspend--; }
            RefreshTree(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false, src.transform.GetType()) { _activeSelf = src._activeSelf, _placeholder = src._placeholder, tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src._components)
            {
                if (c is Transform || !c.Alive) continue;
                var d = (Component)Activator.CreateInstance(c.GetType(), true);
                d._go = go;
                go._components.Add(d);
                if (d is MonoBehaviour mb) Behaviours.Add(mb);
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var child in src.transform._children.ToList())
            {
                var cc = CloneTree(child._go, map, pairs);
                cc.transform.SetParentRaw(go.transform);
            }
            return go;
        }

        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            for (var k = s.GetType(); k != null && k != typeof(Object); k = k.BaseType)
            {
                bool engine = k.Assembly == typeof(Object).Assembly;
                foreach (var f in k.GetFields(CloneFields))
                {
                    if (f.IsLiteral || f.IsInitOnly && !engine) continue;
                    if (k == typeof(Component) || k == typeof(Transform) && (f.Name == "_parent" || f.Name == "_children")) continue;
                    if (k == typeof(MonoBehaviour)) continue;
                    if (!engine && (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                    f.SetValue(d, Remap(f.GetValue(s), map));
                }
            }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // UnityEvent fields come out empty in a clone, whereas Unity copies the persistent
            // listeners.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
            if (v is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Remap(b.GetValue(i), map), i);
                return b;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) n.Add(Remap(x, map));
                return n;
            }
            // Other values, such as instances of plain serializable classes, stay shared with the
            // original rather than being copied as Unity would copy them.
            return v;
        }

        internal static void Clear()
        {
            foreach (var go in All.ToList()) if (!go._dead && go.transform._parent == null) DestroyGameObject(go);
            All.Clear();
            Behaviours.Clear();
            DestroyQueue.Clear();
            Delayed.Clear();
            Suspend = 0;
        }
    }
}
