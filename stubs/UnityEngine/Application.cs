// Stand-in for Unity's Application, Debug, Time, Screen, PlayerPrefs, QualitySettings and SystemInfo, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public enum SystemLanguage { English = 10, French = 14, German = 15, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback _logCallback;
        internal static bool _quit;
        internal static string _pendingLevel;
        static string _persistent;
        static readonly List<string> _levels = new List<string>();

        public static void RegisterLogCallback(LogCallback handler) => _logCallback = handler;
        public static void RegisterLogCallbackThreaded(LogCallback handler) => _logCallback = handler;
        public static event LogCallback logMessageReceived;
        internal static void RaiseLogMessage(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);

        public static string persistentDataPath
        {
            get
            {
                var p = _persistent ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", productName);
                Directory.CreateDirectory(p);
                return p;
            }
            set => _persistent = value;
        }
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static string productName => "Game";
        public static string companyName => "DefaultCompany";
        public static string version => "1.0";
        public static string unityVersion => "4.6.0f1";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isWebPlayer => false;
        public static bool isMobilePlatform => false;
        public static bool isLoadingLevel => false;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static int levelCount => _levels.Count;
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel => _levels.IndexOf(loadedLevelName);

        public static void Quit() => _quit = true;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void LoadLevel(string name) => _pendingLevel = name;
        public static void LoadLevel(int index) => _pendingLevel = index >= 0 && index < _levels.Count ? _levels[index] : index.ToString();
        public static void LoadLevelAdditive(string name) { }
        public static void LoadLevelAdditive(int index) { }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => new AsyncOperation();

        // Done at the end of the frame where LoadLevel was called: everything not kept is destroyed, no objects are loaded.
        internal static void FinishLoad()
        {
            var name = _pendingLevel;
            if (name == null) return;
            _pendingLevel = null;
            foreach (var go in Scene.All.ToList()) if (!go._dead && go.transform._parent == null && !go._keep) Scene.DestroyGameObject(go);
            if (!_levels.Contains(name)) _levels.Add(name);
            loadedLevelName = name;
            StandInPlayer.RaiseLevelLoaded(name);
            foreach (var mb in Scene.Behaviours.ToList())
                if (mb.isActiveAndEnabled) Scene.Send(mb.gameObject, mb, "OnLevelWasLoaded", loadedLevel);
        }

        internal static void Reset()
        {
            _logCallback = null; _quit = false; _pendingLevel = null; loadedLevelName = ""; _levels.Clear();
        }
    }

    public static class Debug
    {
        static bool _inCallback;
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, string message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
        public static void Break() { }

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
        internal static float _step = 1f / 30f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad => time;
        public static float smoothDeltaTime => deltaTime;
        static readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static float maximumDeltaTime { get; set; } = 0.333f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = captureFramerate > 0 ? 1f / captureFramerate : _step;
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
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static bool visible { get => Screen.showCursor; set => Screen.showCursor = value; }
        public static CursorLockMode lockState { get => Screen.lockCursor ? CursorLockMode.Locked : CursorLockMode.None; set => Screen.lockCursor = value != CursorLockMode.None; }
        public static void SetCursor(Texture2D t, Vector2 hotspot, CursorMode mode) { }
    }
    public enum CursorMode { Auto, ForceSoftware }

    public static class Screen
    {
        static readonly int[,] _sizes = { { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static bool fullScreen { get; set; }
        public static float dpi => 96f;
        public static bool lockCursor { get; set; }
        public static bool showCursor { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => Enumerable.Range(0, _sizes.GetLength(0)).Select(i => new Resolution { width = _sizes[i, 0], height = _sizes[i, 1], refreshRate = 60 }).ToArray();
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int refreshRate) => SetResolution(w, h, full);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public static void SetString(string key, string value) => _values[key] = value;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => _values[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => _values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteKey(string key) => _values.Remove(key);
        public static void DeleteAll() => _values.Clear();
        public static void Save() { }
    }

    public static class QualitySettings
    {
        static int _level = 3;
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int GetQualityLevel() => _level;
        public static void SetQualityLevel(int index) => _level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => _level = index;
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => "0";
        public static int systemMemorySize => 8192;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "Stand-in";
        public static int processorCount => Environment.ProcessorCount;
        public static bool supportsImageEffects => false;
    }
}
