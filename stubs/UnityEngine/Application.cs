// Stand-in for the Unity engine's services (UnityEngine): Application, Time, Debug, PlayerPrefs, Screen, Resources.
// Settings: UNITY_DATA_PATH (Application.dataPath, default ./Data beside the program), UNITY_RANDOM_SEED (seeds Random).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceivedThreaded, logMessageReceived;
        internal static void RaiseLog(string c, string st, LogType t) { logMessageReceived?.Invoke(c, st, t); logMessageReceivedThreaded?.Invoke(c, st, t); }
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isLoadingLevel => Engine.LoadPending;
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static string dataPath => Environment.GetEnvironmentVariable("UNITY_DATA_PATH") is string s && s != "" ? s : Path.Combine(AppContext.BaseDirectory, "Data");
        public static string persistentDataPath => dataPath;
        public static void Quit() => Engine.RequestQuit();
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool runInBackground { get; set; }
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string version => "1.0";
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++; unscaledDeltaTime = Engine.FrameStep; deltaTime = Engine.FrameStep * timeScale;
            time += deltaTime; timeSinceLevelLoad += deltaTime; unscaledTime += unscaledDeltaTime; realtimeSinceStartup += unscaledDeltaTime;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = timeSinceLevelLoad = 0f; frameCount = 0; }
    }

    public static class Debug
    {
        public static bool isDebugBuild => false;
        static void Write(LogType t, string msg, string stack)
        {
            Console.Error.WriteLine($"[{t}] {msg}");
            Application.RaiseLog(msg, stack, t);
        }
        static string Stack() => new System.Diagnostics.StackTrace(2, false).ToString();
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", Stack());
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", Stack());
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", Stack());
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Write(LogType.Exception, $"{e.GetType().Name}: {e.Message}", e.StackTrace ?? "");
        public static void LogException(Exception e, Object context) => LogException(e);
        public static void Assert(bool condition, object message = null) { if (!condition) Write(LogType.Assert, message?.ToString() ?? "Assertion failed", Stack()); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.dataPath, "PlayerPrefs.txt");
        static PlayerPrefs() => Load();
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
        static string Unesc(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c); }
                else b.Append(s[i]);
            return b.ToString();
        }
        internal static void Load()
        {
            prefs.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string k = Unesc(p[1]), v = Unesc(p[2]);
                prefs[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, prefs.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t" + Esc(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        static void Set(string key, object v) { prefs[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (prefs.Remove(key)) Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }
        public static float dpi => 96f;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadAsset(path, typeof(Object));
        public static Object Load(string path, Type type) => Engine.LoadAsset(path, type);
        public static T Load<T>(string path) where T : Object => (T)Engine.LoadAsset(path, typeof(T));
        public static void UnloadUnusedAssets() { }
    }
}
