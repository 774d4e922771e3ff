// Stand-in for UnityEngine.Events' UnityEvent: listeners from prefab data (persistent calls) and from code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener set in prefab data: the method named `method` (any visibility) on `target`. `argument`, when
    // set, is converted to the method's parameter type; otherwise the method gets the event's own value, if any.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(object[] args)
        {
            if (target == null || string.IsNullOrEmpty(method)) return;
            if (!string.IsNullOrEmpty(argument)) args = new object[] { argument };
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name != method || ps.Length != args.Length) continue;
                    object[] values = args.Length == 0 ? null : new object[] { Convert(args[0], ps[0].ParameterType) };
                    m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
                    return;
                }
            }
            Debug.LogError("UnityEvent: no method " + method + " with " + args.Length + " parameter(s) on " + target.GetType().Name);
        }

        static object Convert(object value, Type type)
        {
            string text = value as string;
            if (text == null || type == typeof(string)) return value;
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
        [NonSerialized] List<Delegate> listeners;

        protected void AddDelegate(Delegate listener)
        {
            if (listeners == null) listeners = new List<Delegate>();
            listeners.Add(listener);
        }

        // Calls the persistent calls, then returns the listeners added in code for the caller to call.
        protected Delegate[] InvokePersistent(params object[] args)
        {
            if (calls != null)
                foreach (PersistentCall call in calls.ToArray()) call.Invoke(args);
            return listeners == null ? new Delegate[0] : listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void Invoke()
        {
            foreach (UnityAction call in InvokePersistent()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in InvokePersistent(arg0)) call(arg0);
        }
    }
}
