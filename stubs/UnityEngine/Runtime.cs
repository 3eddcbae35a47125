// Stand-in for Unity's runtime services: Time, Debug, Input, Screen, Application, PlayerPrefs, Resources,
// SceneManager, and the plain components (Camera, AudioSource, ParticleSystem, Renderer, Material, Sprite, Texture2D, WWW).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Unity smooths this over recent frames; here it is deltaTime itself.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { timeScale = 1; deltaTime = time = 0; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly bool[] down = new bool[3], up = new bool[3];
        static readonly List<(bool press, Vector2 pos)> pendingPresses = new List<(bool, Vector2)>();
        static readonly List<Touch> pendingTouches = new List<Touch>(), touches = new List<Touch>();
        static readonly List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Press(Vector2 pos, bool press) => pendingPresses.Add((press, pos));
        internal static void AddTouch(Vector2 pos) => pendingTouches.Add(new Touch { position = pos, phase = TouchPhase.Began });
        internal static void AddKey(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            foreach (var p in pendingPresses)
            {
                mousePosition = p.pos;
                if (p.press) down[0] = true;
                else up[0] = true;
            }
            pendingPresses.Clear();
            // Each touch here lasts one frame, in phase Began only; Unity keeps a touch across
            // frames through Moved, Stationary and Ended.
            touches.AddRange(pendingTouches);
            pendingTouches.Clear();
            keys.AddRange(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void EndFrame()
        {
            Array.Clear(down, 0, 3);
            Array.Clear(up, 0, 3);
            touches.Clear();
            keys.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            pendingPresses.Clear(); pendingTouches.Clear(); pendingKeys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = Path.GetTempPath();
        /// <summary>
        /// Always Android here, whatever the host; Unity reports the platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; }
        public static void Quit() => EngineHost.QuitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory and only for ints, so values are lost when the program ends; Unity also
        /// stores floats and strings and writes them to disk.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>Folder of the project's placeholder art, copied next to the built program.</summary>
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (EngineHost.assets.TryGetValue(path, out Object asset)) return type.IsInstanceOfType(asset) ? asset : null;
            return FromFiles(path, type).FirstOrDefault(a => a.name == Path.GetFileName(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            return EngineHost.assets.Where(a => a.Key.StartsWith(prefix) && a.Value is T).Select(a => (T)a.Value)
                .Concat(FromFiles(prefix, typeof(T)).Cast<T>()).OrderBy(a => a.name, StringComparer.Ordinal).ToArray();
        }

        static IEnumerable<Object> FromFiles(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            // Files become AudioClips holding only a name and no sound; Unity loads the real asset
            // of any type.
            if (!type.IsAssignableFrom(typeof(AudioClip)) || !Directory.Exists(dir)) return Enumerable.Empty<Object>();
            return Directory.GetFiles(dir).Select(f => new AudioClip { name = Path.GetFileNameWithoutExtension(f) });
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;
        public static Camera current { get; internal set; }
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Treats every camera as orthographic; Unity projects perspective cameras differently.
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (l.y / orthographicSize + 1) / 2 * Screen.height, l.z);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public void Play() { }
        public void Stop() { }
    }

    public class ParticleSystem : Component
    {
        /// <summary>How long the effect lives after it is made (the asset's setting).</summary>
        public float duration = 1f;
        [NonSerialized] float startTime = Time.time;
        /// <summary>
        /// Alive for duration seconds of Time.time after the component is made; Unity's IsAlive
        /// asks whether any particles remain, which can outlast duration.
        /// </summary>
        public bool IsAlive() => Time.time - startTime < duration;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled = true;
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly List<(Rect rect, Color color)> fills = new List<(Rect, Color)>();
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads a screen rectangle: with no renderer, the screen is the rendering camera's clear colour.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Color c = Camera.current != null ? Camera.current.backgroundColor : Color.black;
            fills.Add((new Rect(destX, destY, source.width, source.height), c));
        }

        public Color GetPixel(int x, int y)
        {
            for (int i = fills.Count - 1; i >= 0; i--)
            {
                Rect r = fills[i].rect;
                if (x >= r.xMin && x < r.xMax && y >= r.yMin && y < r.yMax) return fills[i].color;
            }
            return Color.clear;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored here; Unity's sprite keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    /// <summary>No network here: a request finishes at once with an empty texture.</summary>
    public class WWW
    {
        public WWW(string url) { }
        public bool isDone => true;
        public Texture2D texture => new Texture2D(1, 1);
        public string error => null;
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}
