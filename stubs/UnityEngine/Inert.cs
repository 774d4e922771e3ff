// Stand-in for UnityEngine's audio, camera, light, renderer and asset types: nothing is drawn or heard,
// they hold the values they are given.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Its length is a public field set by hand here; in Unity it is read-only and comes from the
    /// loaded audio data.
    /// </summary>
    public class AudioClip : Object
    {
        // Seconds; 0 = unknown, so a source playing it stays playing until stopped.
        public float length;
    }

    public class Font : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class Texture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white } };
        public Vector2 mainTextureScale = new Vector2(1f, 1f);

        public Material() { }

        internal Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureScale = source.mainTextureScale;
        }

        public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }

        // A material has its main colour; other colour properties exist once set.
        public bool HasProperty(string name) { return colors.ContainsKey(name); }

        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        bool playing;
        float startTime;

        // Plays until Stop, or until a clip of known length ends when not looping.
        public bool isPlaying
        {
            // Elapsed time follows Time.time, so it scales with timeScale, and pitch is ignored;
            // in Unity a clip at pitch 2 ends after half its length.
            get { return playing && clip != null && (loop || clip.length <= 0f || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }

    public enum RenderingPath { Forward, DeferredShading }
    public enum RenderTextureFormat { Default, ARGBHalf }

    public struct RenderBuffer { }

    public class RenderTexture : Texture
    {
        readonly int _width, _height;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            _width = width;
            _height = height;
        }

        public int width { get { return _width; } }
        public int height { get { return _height; } }
        public RenderBuffer colorBuffer { get { return default; } }
        public RenderBuffer depthBuffer { get { return default; } }
        public bool Create() { return true; }
        public void Release() { }
        public void DiscardContents() { }
    }

    public class Camera : Behaviour
    {
        public bool clearStencilAfterLightingPass;
        public RenderingPath renderingPath;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                        return c;
                return null;
            }
        }

        // A plain projection: the camera's view is 10 world units high, centred on the screen; z is the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // Unity projects through the camera's field of view or orthographic size, so points
            // off the camera's axis land elsewhere than in Unity.
            Vector3 p = transform.InverseTransformPoint(position);
            float scale = Screen.height / 10f;
            return new Vector3(Screen.width * 0.5f + p.x * scale, Screen.height * 0.5f + p.y * scale, p.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset;
        [SerializeField] Material _material;
        bool ownMaterial;

        // Like Unity, reading gives this renderer its own copy of the material.
        public Material material
        {
            // There is no setter here, unlike Unity's Renderer.material, which can also be
            // assigned.
            get
            {
                if (!ownMaterial)
                {
                    _material = _material == null ? new Material() : new Material(_material);
                    ownMaterial = true;
                }
                return _material;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        [SerializeField] List<Vector3> positions = new List<Vector3> { default, default };

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    // Keeps no trail points, so Clear has nothing to drop.
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] MinMaxCurve rateOverTime = new MinMaxCurve(10f);

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        [System.Serializable]
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    // Editor and low-level drawing: nothing is drawn.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied into the render target; Unity draws the source through the given
        /// material pass.
        /// </summary>
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void SetRenderTarget(RenderTexture rt) { }
        public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) { }
    }
}
