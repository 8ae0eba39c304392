// Stand-in for Unity's Component, Behaviour, Transform and RectTransform, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;
        internal override bool Alive => !_dead && _go != null && !_go._dead;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public override string name { get => _go?.name; set { if (_go != null) _go.name = value; } }

        public T GetComponent<T>() => _go.GetComponent<T>();
        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => _go.SendMessage(methodName);

        public Renderer renderer => _go.renderer;
        public ParticleSystem particleSystem => _go.particleSystem;
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Scene.Refresh(mb);
            }
        }
        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // Moves along the object's own axes, as Unity's default Space.Self.
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Scene.RefreshTree(_go);
        }
        internal void SetParentRaw(Transform p)
        {
            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in _children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        // A child path that the (blank) scene lacks is made as a placeholder under this transform.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var next = part == ".." ? t._parent : t._children.FirstOrDefault(c => c.name == part && c.Alive);
                if (next == null)
                {
                    // Unity's Transform.Find gives null for a missing child, but here each missing
                    // part becomes a new placeholder child, even a ".." above the root, so the
                    // result is never null.
                    var go = new GameObject(part, t._go._asset, typeof(Transform)) { _placeholder = true };
                    go.transform.SetParent(t, false);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        // AddComponent<RectTransform> on a plain object swaps its Transform, as a UI object has one.
        internal Transform Replace(Type type)
        {
            var t = (Transform)Activator.CreateInstance(type, true);
            t._go = _go;
            t._localPosition = _localPosition; t._localRotation = _localRotation; t._localScale = _localScale;
            if (_parent != null) _parent._children[_parent._children.IndexOf(this)] = t;
            t._parent = _parent;
            foreach (var c in _children) { c._parent = t; t._children.Add(c); }
            _children.Clear();
            _parent = null;
            _go._components[0] = t;
            typeof(GameObject).GetField("_transform", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(_go, t);
            _dead = true;
            return t;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Anchors and offsets are only stored here and nothing is laid out from them, whereas
        /// Unity moves and sizes the rectangle.
        /// </summary>
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
    }
}
