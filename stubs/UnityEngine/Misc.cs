// Stand-in for UnityEngine's small statics, enums and attributes (time, log, prefs, app, screen, input, yields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + (message ?? "Null"));
        /// <summary>
        /// Writes only a prefixed line to standard output; Unity also keeps a stack trace for each
        /// message.
        /// </summary>
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + (message ?? "Null"));
        public static void LogException(Exception exception) => Console.Out.WriteLine("Exception: " + exception);
    }

    // Kept as JSON in prefs.json under Application.persistentDataPath; read at first use (and when the path changes),
    // written on every Set and on Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "prefs.json");
                if (values != null && loadedFrom == file) return values;
                values = new Dictionary<string, object>();
                loadedFrom = file;
                if (File.Exists(file))
                    foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
                            : p.Value.TryGetInt32(out int i) ? i : (object)(float)p.Value.GetDouble();
                return values;
            }
        }

        /// <summary>
        /// Unity keeps changes in memory and writes them to disk on Save or at quit, not after each
        /// Set.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save()
        {
            var all = Values;
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(all));
        }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, Korean = 23 }

    public static class Application
    {
        public static bool isEditor => false;
        /// <summary>
        /// Fixed regardless of the host system; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// Settable here; in Unity this path is read-only and chosen by the platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "save");
        // Host-facing: set by Quit(); the host ends its run when it sees it.
        public static bool quitRequested { get; set; }
        public static void Quit() => quitRequested = true;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions => new[] { Res(1280, 720), Res(1600, 900), Res(1920, 1080) };

        static Resolution Res(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            // Takes effect at once here; Unity applies a resolution change at the end of the
            // frame.
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    // A start (the first read, or the first after Engine.Clear()) takes the level saved under "UnityGraphicsQuality",
    // as the engine restores it; with none saved it is 2.
    public static class QualitySettings
    {
        static int? level;
        static QualitySettings() { Engine.onClear += () => level = null; }
        public static int GetQualityLevel() => level ??= PlayerPrefs.GetInt("UnityGraphicsQuality", 2);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = Math.Clamp(index, 0, 2);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always true; Unity answers from the graphics device.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
    }

    public enum KeyCode { None = 0, Backslash = 92, P = 112 }

    // Legacy keyboard, used for debug keys. Host-facing: Input.Press(key) makes GetKeyDown true during the next frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void NewFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
        internal static void Clear() { down.Clear(); pressed.Clear(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so adding a component adds nothing it requires; Unity adds required
        /// components automatically.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}
