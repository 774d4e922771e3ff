// Stand-in for the engine's player loop: frames, fixed steps, messages by name, coroutines, Invoke, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action onInput;      // start of each frame
        public static event Action onFixedStep;  // after each FixedUpdate pass
        public static event Action onLateUpdate; // after Update, coroutines and Invokes
        public static event Action onClear;      // Engine.Clear(): subsystems drop their state

        internal sealed class Pending
        {
            internal readonly MonoBehaviour owner;
            internal readonly string name;
            internal readonly double at;
            internal Pending(MonoBehaviour owner, string name, double at) { this.owner = owner; this.name = name; this.at = at; }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static double now;        // scaled time
        internal static bool inFrame;
        static double fixedAcc;
        static List<GameObject> deferred;  // objects made while a scene is built: woken once it is done

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            inFrame = true;
            try
            {
                // Each frame advances a fixed 1/60 s before timeScale, whatever wall-clock time
                // passed, unlike Unity, where deltaTime follows the measured frame time.
                const float dt = 1f / 60f;
                Time.frameCount++;
                float delta = dt * Time.timeScale;
                Time.deltaTime = delta;
                Time.time = (float)(now += delta);
                Input.NewFrame();
                onInput?.Invoke();
                RunStarts();
                // No cap limits the fixed steps per frame here, unlike Unity, which bounds the
                // time fed to FixedUpdate by Time.maximumDeltaTime; with timeScale 3, delta is
                // 0.05 s, and if fixedDeltaTime is 0.02 two passes run and 0.01 s carries over, so
                // the next frame runs three.
                for (fixedAcc += delta; fixedAcc >= Time.fixedDeltaTime - 1e-6; fixedAcc -= Time.fixedDeltaTime)
                {
                    Time.deltaTime = Time.fixedDeltaTime;
                    Broadcast("FixedUpdate");
                    onFixedStep?.Invoke();
                }
                Time.deltaTime = delta;
                RunStarts();
                // Only FixedUpdate and Update are sent to components by name; LateUpdate is never
                // sent to a MonoBehaviour here, unlike Unity, and only the onLateUpdate event runs
                // at that point of the frame.
                Broadcast("Update");
                RunRoutines(false);
                RunInvokes();
                onLateUpdate?.Invoke();
                RunRoutines(true);
                var due = destroys.FindAll(d => d.at <= now);
                destroys.RemoveAll(d => d.at <= now);
                foreach (var d in due) DestroyNow(d.obj);
            }
            finally { inFrame = false; }
            SceneManager.LoadPending();
        }

        // Destroys every object now and resets time, pending work and the subsystems.
        public static void Clear()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            foreach (var g in objects) g.destroyed = true;
            objects.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear();
            deferred = null;
            now = fixedAcc = 0;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            Input.Clear();
            SceneManager.Reset();
            Resources.Clear();
            Application.quitRequested = false;
            onClear?.Invoke();
        }

        // Host-facing: the window gained or lost focus.
        public static void ApplicationFocus(bool focus)
        {
            foreach (var c in Components()) if (c.Running) Send(c, "OnApplicationFocus", focus);
        }

        // ---- Messages: found by name on the most derived type first (any visibility), cached, invoked virtually.
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.ContainsGenericParameters && mi.GetParameters().Length == args) { m = mi; break; }
            return methods[(type, name, args)] = m;
        }

        internal static object Send(Component c, string message, params object[] args)
        {
            var m = Method(c.GetType(), message, args.Length);
            return m == null ? null : Call(c, m, args);
        }

        // Like the engine, an exception in game code is logged and the frame goes on.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static List<Component> Components()
        {
            var list = new List<Component>();
            foreach (var g in objects) list.AddRange(g.components);
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (var c in Components()) if (c.started && c.Running) Send(c, message);
        }

        static void RunStarts()
        {
            foreach (var c in Components())
                if (!c.started && c.Running)
                {
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
        }

        // ---- Activation
        internal static void Tree(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var t in g.transform.children) Tree(t.gameObject, into);
        }

        internal static void MakeLive(GameObject root)
        {
            var all = new List<GameObject>();
            Tree(root, all);
            if (deferred != null) { deferred.AddRange(all); return; }
            foreach (var g in all) { g.live = true; objects.Add(g); }
            if (root.activeInHierarchy) Enable(root, true);
        }

        // Runs a scene builder; what it makes wakes (Awake, OnEnable) only when it returns, as a loaded scene does.
        internal static void Build(Action build)
        {
            if (deferred != null) { build(); return; }
            deferred = new List<GameObject>();
            try { build(); }
            finally
            {
                var made = deferred;
                deferred = null;
                foreach (var g in made) if (!g.destroyed) { g.live = true; objects.Add(g); }
                foreach (var g in made) if (g.activeInHierarchy) Enable(g, false);
            }
        }

        // Awake (once) and OnEnable, component by component, then down the children.
        internal static void Enable(GameObject g, bool deep)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c.destroyed) continue;
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
                if (c.Running) Send(c, "OnEnable");
            }
            if (deep)
                foreach (var t in g.transform.children.ToArray())
                    if (t.gameObject.activeInHierarchy) Enable(t.gameObject, true);
        }

        // OnDisable of enabled components and the end of coroutines, down the active children.
        internal static void Disable(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (c.destroyed) continue;
                if (!(c is Behaviour b) || b.on) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.activeSelf) Disable(t.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Disable(g);
                var all = new List<GameObject>();
                Tree(g, all);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                g.transform.parent?.children.RemoveAll(t => ReferenceEquals(t, g.transform));
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) Forget(c);
                }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c.Running) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject?.components.RemoveAll(x => ReferenceEquals(x, c));
                Forget(c);
            }
            else o.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                invokes.RemoveAll(p => ReferenceEquals(p.owner, mb));
            }
        }

        // ---- Coroutines
        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in routines) if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        // Runs the coroutine until it yields something to wait for, or ends. A yielded IEnumerator runs nested.
        internal static void Resume(Coroutine co)
        {
            while (!co.done)
            {
                var it = co.stack.Peek();
                bool more;
                try { more = it.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    // whoever waits on this coroutine goes on at once
                    foreach (var other in routines.ToArray()) if (!other.done && other.wait == co) Resume(other);
                    return;
                }
                if (it.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
                co.wait = it.Current;
                co.frame = Time.frameCount;
                if (co.wait is WaitForSeconds w) co.until = now + w.seconds;
                return;
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null) { co.done = true; continue; }
                bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && (co.wait is Coroutine inner ? inner.done
                        : co.frame < Time.frameCount && (!(co.wait is WaitForSeconds) || now >= co.until));
                if (ready) Resume(co);
            }
            routines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var p in invokes.ToArray())
            {
                if (p.at > now || !invokes.Remove(p)) continue;
                if (p.owner == null) continue;
                var m = Method(p.owner.GetType(), p.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.name + " couldn't be called.");
                else Call(p.owner, m, null);
            }
        }
    }
}
