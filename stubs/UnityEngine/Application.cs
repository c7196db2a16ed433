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

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceivedThreaded, logMessageReceived;
        internal static void RaiseLog(string c, string st, LogType t) { logMessageReceived?.Invoke(c, st, t); logMessageReceivedThreaded?.Invoke(c, st, t); }
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isLoadingLevel => Engine.LoadPending;
        public static void LoadLevel(string name) => Engine.RequestLoad(name);
        public static string dataPath => Environment.GetEnvironmentVariable("UNITY_DATA_PATH") is string s && s != "" ? s : Path.Combine(AppContext.BaseDirectory, "Data");
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Prints the address instead of opening it in a browser, as Unity does.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
        /// <summary>
        /// Stored but never used here: frames advance by Engine.FrameStep, while Unity paces its
        /// frames to this rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Advances by the fixed frame step, not by wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++; unscaledDeltaTime = Engine.FrameStep; deltaTime = Engine.FrameStep * timeScale;
            time += deltaTime; unscaledTime += unscaledDeltaTime; realtimeSinceStartup += unscaledDeltaTime;
        }
        internal static void Reset() { timeScale = 1f; deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f; frameCount = 0; }
    }

    public static class Debug
    {
        static void Write(LogType t, string msg, string stack)
        {
            Console.Error.WriteLine($"[{t}] {msg}");
            Application.RaiseLog(msg, stack, t);
        }
        static string Stack() => new System.Diagnostics.StackTrace(2, false).ToString();
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null", Stack());
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null", Stack());
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null", Stack());
        public static void LogException(Exception e) => Write(LogType.Exception, $"{e.GetType().Name}: {e.Message}", e.StackTrace ?? "");
        /// <summary>
        /// Draws nothing here; Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
        /// <summary>
        /// Does nothing here; Unity pauses the editor.
        /// </summary>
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
        /// <summary>
        /// Every set writes the file at once, whereas Unity writes to disk on quit or on Save.
        /// </summary>
        static void Set(string key, object v) { prefs[key] = v; Save(); }
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() { prefs.Clear(); Save(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here; Unity reports the real screen or window size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Engine.LoadAsset(path, typeof(T));
    }
}
