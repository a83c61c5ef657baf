// Stand-in for UnityEngine's static services: Time, Input (touches, mouse, keys and axes set by the
// host), Screen, Debug, Application, QualitySettings, JsonUtility, LayerMask, Gizmos, and for
// UnityEngine.SceneManagement (scenes come from the build list that the host registers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }
    /// <summary>
    /// Holds only these keys, numbered from 0 in order, while Unity's KeyCode has far more members
    /// with other values, such as Space at 32.
    /// </summary>
    public enum KeyCode { None, B, F, R, X, Z, Space }

    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] buttons = new bool[3];
        static readonly int[] downFrame = new int[3];

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && downFrame[button] == Time.frameCount; }
        public static Vector3 mousePosition { get; private set; }

        // Set by the host program (and tests): each input is held until changed.
        public static void SetTouch(int fingerId, TouchPhase phase, Vector2 position, Vector2 delta)
        {
            touches.RemoveAll(t => t.fingerId == fingerId);
            touches.Add(new Touch { fingerId = fingerId, phase = phase, position = position, deltaPosition = delta });
        }
        public static void ReleaseTouch(int fingerId) { touches.RemoveAll(t => t.fingerId == fingerId); }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetMouseButton(int button, bool down, Vector3 position)
        {
            if (down && !buttons[button]) downFrame[button] = Time.frameCount + 1;
            buttons[button] = down;
            mousePosition = position;
        }
        internal static void Clear()
        {
            touches.Clear(); keys.Clear(); axes.Clear();
            Array.Clear(buttons, 0, 3);
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log, ""); }
        public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }
        public static void LogError(object message) { Write(message, LogType.Error, ""); }
        /// <summary>
        /// Log, LogWarning and LogError pass an empty stack trace on to logMessageReceived, where
        /// Unity passes the caller's stack trace.
        /// </summary>
        internal static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (Engine.LogToConsole) Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Application.Raise(text, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static string dataPath;

        public static string persistentDataPath
        {
            get
            {
                // The path comes from the GAME_SAVE_DIR environment variable or a folder under the
                // system temp directory, and it is created on each read; Unity's path is set by
                // platform and project, not by the environment.
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? Path.Combine(Path.GetTempPath(), "air-defence-save");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            internal set { dataPath = value; }
        }
        public static int targetFrameRate { get; set; } = -1;
        internal static void Raise(string text, string stackTrace, LogType type) { logMessageReceived?.Invoke(text, stackTrace, type); }
        internal static void ClearListeners() { logMessageReceived = null; }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static void SetQualityLevel(int index) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class JsonUtility
    {
        // Unity's JsonUtility writes public fields and leaves out references to engine objects.
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers = { info =>
                {
                    if (info.Kind != JsonTypeInfoKind.Object) return;
                    for (int i = info.Properties.Count - 1; i >= 0; i--)
                    {
                        Type t = info.Properties[i].PropertyType;
                        if (typeof(Object).IsAssignableFrom(t.IsArray ? t.GetElementType() : t)) info.Properties.RemoveAt(i);
                    }
                } }
            }
        };
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public struct LayerMask
    {
        internal static readonly string[] names = new string[32];
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Gizmos
    {
        // Editor drawing: no effect outside the editor.
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene> sceneUnloaded;
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoadAsync(sceneBuildIndex); }
        public static Scene GetActiveScene() { return Engine.ActiveScene; }
        internal static void RaiseUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }
        internal static void ClearListeners() { sceneUnloaded = null; }
    }
}
