// Stand-in of the Unity engine (UnityEngine, UnityEngine.Video): Time, Input, PlayerPrefs, Application, Screen, Debug, Resources, ScriptableObject, assets, audio, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Here this moves only when the host advances the clock, so it is the sum of the frame
        /// steps. In Unity it reads real elapsed time since startup, which keeps running between
        /// frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void ResetClock() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; timeScale = 1f; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }

    public enum KeyCode
    {
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public TouchPhase phase;
    }

    // Input for one frame: the host sets it before Player.Frame(); it is cleared after that frame (mousePosition stays).
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly bool[] mDown = new bool[3], mUp = new bool[3];
        static Touch[] touchArr = new Touch[0];
        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetMouseButtonDown(int b) => b >= 0 && b < 3 && mDown[b];
        public static bool GetMouseButtonUp(int b) => b >= 0 && b < 3 && mUp[b];
        public static int touchCount => touchArr.Length;
        public static Touch GetTouch(int index) => touchArr[index];

        // ---- host API ----
        public static void PressKey(KeyCode k) { down.Add(k); }
        public static void SetMouse(Vector3 position, bool isDown = false, bool isUp = false, int button = 0)
        {
            mousePosition = position;
            mDown[button] = isDown; mUp[button] = isUp;
        }
        internal static void EndFrame()
        {
            down.Clear();
            Array.Clear(mDown, 0, 3); Array.Clear(mUp, 0, 3);
            touchArr = new Touch[0];
        }
        internal static void ResetAll() { EndFrame(); mousePosition = Vector3.zero; }
    }

    // A JSON file (playerprefs.json) in Application.persistentDataPath, loaded on first use after Reset, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.persistentDataPath ?? ".", "playerprefs.json");
        internal static void ResetCache() => data = null;
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Type == JTokenType.Float ? (object)p.Value.Value<float>() : p.Value.Value<string>();
                return data;
            }
        }
        /// <summary>
        /// Each set writes the whole file to disk at once, unlike Unity, which keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            if (data == null) return;
            var o = new JObject();
            foreach (var kv in data) o[kv.Key] = kv.Value is float f ? new JValue((double)f) : JToken.FromObject(kv.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, o.ToString(Formatting.Indented));
            File.Move(tmp, FilePath, true);
        }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        /// <summary>
        /// This stub always reports LinuxPlayer, whatever system it runs on, unlike Unity, which
        /// reports the platform the player was built for.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version { get; set; } = "1.0";
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; } = true;
        /// <summary>
        /// The new size takes effect at once here; in Unity the switch happens only after the
        /// current frame finishes.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
        public LogType filterLogType { get; set; } = LogType.Log;
    }

    // Messages go to Console.Out (and Application.logMessageReceived).
    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        static void Write(LogType type, object message, string stack = "")
        {
            string text = message?.ToString() ?? "Null";
            Application.RaiseLog(text, stack, type);
            if (!unityLogger.logEnabled || (int)type > (int)unityLogger.filterLogType && type != LogType.Exception) return;
            string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
            Console.Out.WriteLine(prefix + text);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, exception?.StackTrace ?? "");
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.Typed(type, Player.Find(type, true));
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Player.Find(typeof(T), true).Cast<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serializer.NewInstance(type);
            Serializer.FillNulls(so);
            foreach (var m in new[] { "Awake", "OnEnable" })
            {
                var mi = Player.FindMethod(type, m, null);
                if (mi != null) Player.Call(so, mi, null);
            }
            return so;
        }
    }

    // ---- assets: plain objects ----
    public class Texture : Object
    {
    }
    public class Texture2D : Texture
    {
    }
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// Sprites here come from public constructors and have no texture; Unity gives Sprite no
        /// public constructor and makes sprites through Sprite.Create.
        /// </summary>
        public Sprite() : this(null, new Rect(0, 0, 100, 100), new Vector2(50, 50)) { }
        public Sprite(string name, float width = 100, float height = 100) : this(null, new Rect(0, 0, width, height), new Vector2(width / 2, height / 2)) => this.name = name;
        Sprite(Texture2D texture, Rect rect, Vector2 pivotPixels) { this.texture = texture; this.rect = rect; pivot = pivotPixels; }
    }
    public class Material : Object
    {
        public Material() { }
    }
    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>(true) == null;
    }
    public sealed class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts { get; set; } = true;
    }

    // ---- audio: values kept ----
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public int playCount { get; private set; }
        public void Play() { playCount++; }
        /// <summary>
        /// Stop does nothing in this stub, unlike Unity, which halts the clip that is playing. Play
        /// only counts calls here and makes no sound.
        /// </summary>
        public void Stop() { }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    // ---- physics types only named by message signatures ----
    public class Collider : Component { }
    public class Collision { }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) => this.header = header; }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8f) { } public SpaceAttribute(float height) => this.height = height; }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) => this.tooltip = tooltip; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } public string fileName { get; set; } }
}

namespace UnityEngine.Video
{
    // Only named by a using directive in src.
    public sealed class VideoPlayer : Behaviour { }
}
