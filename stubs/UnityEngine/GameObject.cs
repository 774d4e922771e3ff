// Stand-in for UnityEngine's GameObject (engine object model: activation, components, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool live;   // a scene object (not an asset, not a clone being built)
        internal bool keep;   // DontDestroyOnLoad

        /// <summary>
        /// Any string is accepted here; Unity throws a UnityException when a tag not defined in the
        /// project's tag list is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here, while Unity rejects a layer outside 0 to 31 with a logged error.
        /// </summary>
        public int layer;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            Attach(new Transform());
            if (register) Engine.MakeLive(this);
        }

        public Transform transform => tf;
        public SceneManagement.Scene scene => live ? SceneManagement.SceneManager.GetActiveScene() : default;   // an asset has none

        // Active if it and all its parents are, ignoring liveness (prefab assets use it for GetComponentInChildren).
        internal bool ActiveChain => activeSelf && (tf.parent == null || tf.parent.gameObject.ActiveChain);
        public bool activeInHierarchy => live && !destroyed && ActiveChain;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy) Engine.Enable(this, true);
            else if (was && !activeInHierarchy) Engine.Disable(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { tf = t; components.Insert(0, t); }
            else components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform) && tf is RectTransform) return tf;
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is RectTransform rt)
            {
                // Like the engine: a RectTransform replaces the plain Transform.
                var old = tf;
                components.Remove(old);
                Attach(rt);
                old.MoveTo(rt);
                old.destroyed = true;
                return rt;
            }
            Attach(c);
            FillSerialized(c);
            if (activeInHierarchy)
            {
                c.awoken = true;
                Engine.Send(c, "Awake");
                if (c.Running && !c.destroyed) Engine.Send(c, "OnEnable");
            }
            return c;
        }

        // ---- GetComponent family: interfaces allowed; InChildren/InParent start at the object itself.
        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !ActiveChain) return GetComponent<T>();   // as the engine: an inactive object still finds its own
            var list = new List<T>();
            Collect(list, includeInactive, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive, bool first)
        {
            if (!includeInactive && !ActiveChain) return;
            foreach (var c in components) if (c is T t) { list.Add(t); if (first) return; }
            foreach (var child in tf.children)
            {
                child.gameObject.Collect(list, includeInactive, first);
                if (first && list.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = tf; t != null; t = t.parent)
                if (t.gameObject.ActiveChain)
                    foreach (var c in t.gameObject.components) if (c is T found) return found;
            return default;
        }

        // ---- SendMessage: every component of this object having a method of that name (any visibility, inherited).
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var m = (value != null ? Engine.Method(c.GetType(), methodName, 1) : null)
                    ?? Engine.Method(c.GetType(), methodName, 0) ?? Engine.Method(c.GetType(), methodName, 1);
                if (m == null || c.destroyed) continue;
                received = true;
                Engine.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }
}
