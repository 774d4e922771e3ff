// Stand-in for UnityEngine.SceneManagement (scenes are built in code by builders the host registers).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool IsValid() => name != null;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static Scene active = new Scene { name = "" };
        static int pending = -1;

        // Host-facing: the builder makes the scene's objects; they wake (Awake, OnEnable) once it returns.
        public static void Register(int index, string name, Action build) => scenes[index] = (name, build);

        public static Scene GetActiveScene() => active;

        // Inside a frame the load happens at the end of that frame; outside a frame at once.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!scenes.ContainsKey(sceneBuildIndex))
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded: it is not registered.");
            else if (Engine.inFrame) pending = sceneBuildIndex;
            else Load(sceneBuildIndex);
        }

        internal static void LoadPending()
        {
            int index = pending;
            pending = -1;
            if (index >= 0) Load(index);
        }

        static void Load(int index)
        {
            foreach (var g in Engine.objects.ToArray())
                if (g.transform.parent == null && !g.keep) Engine.DestroyNow(g);
            var scene = scenes[index];
            active = new Scene { name = scene.name };
            Engine.Build(scene.build);
        }

        internal static void Reset()
        {
            pending = -1;
            active = new Scene { name = "" };
        }
    }
}
