// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;

        // Gets Start/Update/FixedUpdate: enabled (for a Behaviour) on an active scene object.
        internal virtual bool Running => go != null && !destroyed && go.activeInHierarchy;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool on = true;

        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                bool was = Running;
                on = value;
                if (was != Running) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal override bool Running => on && base.Running;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield before returning. Refused (null) on an inactive object.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.routines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.Method(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);

        // Invokes run on scaled time; like the engine they keep running while the object is inactive or the
        // behaviour disabled, and are cancelled when the behaviour is destroyed.
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending(this, methodName, Engine.now + time));

        public void CancelInvoke() => Engine.invokes.RemoveAll(p => ReferenceEquals(p.owner, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => ReferenceEquals(p.owner, this) && p.name == methodName);
    }
}
