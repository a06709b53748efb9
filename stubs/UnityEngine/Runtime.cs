// Stand-in for the game engine (not the engine itself): input, screen, saved values, scene loads,
// and the parts that would draw or sound, which here only keep their state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Delete = 127
    }

    public static class Input
    {
        internal static bool button, buttonDown, buttonUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 ever reads as pressed here, unlike Unity, where 1 and 2 are the right and
        /// middle buttons.
        /// </summary>
        public static bool GetMouseButton(int b) => b == 0 && button;
        public static bool GetMouseButtonDown(int b) => b == 0 && buttonDown;
        public static bool GetMouseButtonUp(int b) => b == 0 && buttonUp;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        internal static void EndFrame()
        {
            buttonDown = buttonUp = false;
            keysDown.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            button = false;
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// The display's resolution is just the window size here, unlike Unity, where
        /// currentResolution is the monitor's mode and not the window.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>There is no browser or store here: the address is written.</summary>
        public static void OpenURL(string url) { Engine.Print("open: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message?.ToString() ?? "Null"); }
    }

    /// <summary>Saved values, held in memory and written to the host's file on Save.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        internal static void Use(string path)
        {
            values.Clear();
            file = path;
            if (path == null || !File.Exists(path))
            {
                return;
            }
            foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 3))
            {
                values[p[0]] = p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)int.Parse(p[2], CultureInfo.InvariantCulture);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(p => string.Join("\t", p.Key, p.Value is float ? "f" : "i",
                    Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
            }
        }
    }

    public static class Graphics
    {
        /// <summary>The device's tier, which the host sets.</summary>
        public static Rendering.GraphicsTier activeTier { get; set; } = Rendering.GraphicsTier.Tier3;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class Multiline : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class Header : Attribute { public Header(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class Space : Attribute { public Space(float height = 8) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class Tooltip : Attribute { public Tooltip(string tooltip) { } }

    /// <summary>
    /// Range drops its bounds here, unlike Unity, which keeps them in the fields min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class Range : Attribute { public Range(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type a, Type b = null) { types = b == null ? new[] { a } : new[] { a, b }; }
    }

    /// <summary>A box: size and center in the object's own units.</summary>
    public class Collider : Behaviour
    {
        /// <summary>
        /// In Unity size and center belong to BoxCollider, not to the Collider base class.
        /// </summary>
        public Vector3 size = Vector3.one;
        public Vector3 center;
        public bool isTrigger;

        /// <summary>The box's corners through the transform, as an axis-aligned box.</summary>
        internal (Vector3 min, Vector3 max) Bounds()
        {
            var corners = new List<Vector3>();
            for (int i = 0; i < 8; i++)
            {
                var c = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                corners.Add(transform.TransformPoint(center + Vector3.Scale(size, c)));
            }
            return (new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), corners.Min(c => c.z)),
                new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), corners.Max(c => c.z)));
        }
    }

    /// <summary>No simulation: it only marks what takes part in triggers.</summary>
    public class Rigidbody : Component
    {
        /// <summary>
        /// Kinematic by default in this stub, unlike Unity, where a new Rigidbody is not kinematic.
        /// </summary>
        public bool isKinematic = true;
    }

    /// <summary>A perspective camera at its transform.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        /// <summary>
        /// Disabled cameras count here, unlike Unity, which takes the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>Screen pixels, with z the distance in front of the camera, to a world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            var local = new Vector3((2 * p.x / Screen.width - 1) * halfWidth, (2 * p.y / Screen.height - 1) * halfHeight, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        Material own;

        public Material material
        {
            // A new empty material named after the object, unlike Unity, which copies the shared
            // material and appends (Instance) to its name.
            get => own ?? (own = new Material { name = name });
            set => own = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public Vector4[] tangents;
        public int[] triangles;

        /// <summary>
        /// Computes nothing here, unlike Unity, which builds normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshCollider : Component
    {
        public Mesh sharedMesh;
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    /// <summary>Plays nothing: it remembers the triggers in order and the bools.</summary>
    public class Animator : Behaviour
    {
        List<string> triggers = new List<string>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        internal override void Reset(GameObject go)
        {
            base.Reset(go);
            triggers = new List<string>();
            bools = new Dictionary<string, bool>();
        }

        public IReadOnlyList<string> Triggers => triggers;
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
    }

    public class AudioClip : Object { }

    /// <summary>Sounds nothing: it keeps the clip, the volume, whether it plays, and the one-shots.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { OneShots.Add(c); }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsTier
    {
        Tier1,
        Tier2,
        Tier3
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is loaded at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex, null); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            Engine.RequestLoad(sceneBuildIndex, operation);
            return operation;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned, unlike Unity, which returns false for a
        /// parameter that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
