// Stand-in for Unity's UnityEngine.Object (null semantics of destroyed objects, Instantiate, Destroy, Find*), written for this project.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        string _name = "";
        internal bool _dead;

        public virtual string name { get => _name; set => _name = value; }
        internal virtual bool Alive => !_dead;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.Alive;
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(b, null)) return IsNull(a);
            if (ReferenceEquals(a, null)) return IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0) Scene.Delayed.Add((obj, Time.time + t));
            else Scene.DestroyQueue.Add(obj);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here: an object that is neither a GameObject nor a
        /// Component, such as a loaded asset, is simply marked dead, while Unity refuses to destroy
        /// assets unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) Scene.DestroyGameObject(go);
            else if (obj is Component c) Scene.DestroyComponent(c);
            else obj._dead = true;
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Scene.Clone(original, null, null);
        public static Object Instantiate(Object original) => Scene.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Scene.Clone(original, position, rotation);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var res = new List<Object>();
            foreach (var go in Scene.All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) res.Add(go);
                foreach (var c in go._components) if (type.IsInstanceOfType(c) && c.Alive) res.Add(c);
            }
            return res.ToArray();
        }
    }
}
