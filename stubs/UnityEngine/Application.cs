// Stand-in for Unity's Application, Debug, Time, Screen, PlayerPrefs, QualitySettings and SystemInfo, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum DeviceType { Handheld, Desktop }
    public enum ScreenOrientation { AutoRotation }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback _logCallback;
        internal static bool _quit;
        internal static string _pendingLevel;
        static string _persistent;
        static readonly List<string> _additive = new List<string>();

        public static void RegisterLogCallback(LogCallback handler) => _logCallback = handler;
        public static event LogCallback logMessageReceived;
        internal static void RaiseLogMessage(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

        // The user's data folder; UNITY_PERSISTENT_DATA_PATH or the setter points it elsewhere.
        public static string persistentDataPath
        {
            get
            {
                var p = _persistent ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                // The fallback folder is fixed here, whereas Unity builds the path from the
                // company and product names.
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "Game");
                Directory.CreateDirectory(p);
                return p;
            }
            set => _persistent = value;
        }
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static bool isEditor => false;

        public static void Quit() => _quit = true;
        public static void LoadLevel(string name) => _pendingLevel = name;
        public static void LoadLevelAdditive(string name) => _additive.Add(name);

        // At the end of the frame where LoadLevel was called: everything not kept is destroyed and no objects are loaded.
        // An additive level destroys nothing; the runner may place objects for either on LevelLoaded.
        internal static void FinishLoad()
        {
            var added = _additive.ToArray();
            _additive.Clear();
            foreach (var a in added) StandInPlayer.RaiseLevelLoaded(a);
            var name = _pendingLevel;
            if (name == null) return;
            _pendingLevel = null;
            foreach (var go in Scene.All.ToList()) if (!go._dead && go.transform._parent == null && !go._keep) Scene.DestroyGameObject(go);
            StandInPlayer.RaiseLevelLoaded(name);
        }

        internal static void Reset()
        {
            _logCallback = null; _quit = false; _pendingLevel = null; _additive.Clear();
        }
    }

    public static class Debug
    {
        static bool _inCallback;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        /// <summary>
        /// The context argument is ignored here; in Unity it ties the Console entry to that object.
        /// </summary>
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        // Printed to standard output, then handed to the log callback as Unity does.
        static void Write(LogType type, object message, string stack = null)
        {
            string text = message?.ToString() ?? "Null";
            stack = stack ?? (type == LogType.Log ? "" : Environment.StackTrace);
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stack : ""));
            if (_inCallback) return;
            _inCallback = true;
            try { Application.RaiseLogMessage(text, stack, type); Application._logCallback?.Invoke(text, stack, type); }
            catch (Exception e) { Console.WriteLine("Exception in log callback: " + e); }
            finally { _inCallback = false; }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Unity measures deltaTime from real elapsed time unless captureFramerate is set, but here
        /// every frame is one thirtieth of a second.
        /// </summary>
        const float Step = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static int captureFramerate { get; set; }

        // One fixed step a frame (1 / captureFramerate when that is set); scaled time follows timeScale.
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = captureFramerate > 0 ? 1f / captureFramerate : Step;
            unscaledTime += unscaledDeltaTime;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; frameCount = 0; timeScale = 1; captureFramerate = 0; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        static readonly int[,] _sizes = { { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static bool lockCursor { get; set; }
        public static bool showCursor { get; set; } = true;
        public static ScreenOrientation orientation { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        /// <summary>
        /// A fixed list is returned here, whereas Unity reports the modes the monitor supports.
        /// </summary>
        public static Resolution[] resolutions => Enumerable.Range(0, _sizes.GetLength(0)).Select(i => new Resolution { width = _sizes[i, 0], height = _sizes[i, 1] }).ToArray();
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory here and are lost when the process ends, whereas Unity keeps
        /// them between runs.
        /// </summary>
        static readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        public static void SetString(string key, string value) => _values[key] = value;
        public static void DeleteAll() => _values.Clear();
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        static int _level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = index;
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
    }
}
