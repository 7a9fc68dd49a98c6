// Stand-ins for Unity's player services: Time, Debug (to the console), Application (the Android
// player the game is built for; persistentDataPath set by the start), PlayerPrefs (kept in a file under
// persistentDataPath), SceneManager/Scene, and the GUI/GUILayout calls whose labels go to the
// screen dump.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool s_InFixed;
        static float s_DeltaTime, s_UnscaledDeltaTime;
        public static float time { get; private set; }
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_UnscaledDeltaTime = Math.Min(dt, maximumDeltaTime);
            s_DeltaTime = s_UnscaledDeltaTime * timeScale;
            time += s_DeltaTime;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger { bool logEnabled { get; set; } }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        static readonly Logger s_Logger = new Logger();
        static readonly object s_Lock = new object();
        public static ILogger logger => s_Logger;

        static void Write(LogType type, object message)
        {
            if (!s_Logger.logEnabled && type != LogType.Exception) return;
            string text = message?.ToString() ?? "Null";
            string prefix = type switch { LogType.Error => "Error: ", LogType.Warning => "Warning: ", LogType.Exception => "Exception: ", LogType.Assert => "Assert: ", _ => "" };
            WriteLine(prefix + text);
        }
        internal static void WriteLine(string line) { lock (s_Lock) Console.WriteLine(line); }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
        IPhonePlayer = 8, Android = 11, WP8Player = 18
    }

    public static class Application
    {
        static string s_PersistentDataPath;
        /// <summary>Set by the start (--data); a folder in the working directory by default.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null) SetPersistentDataPath(Path.Combine(Environment.CurrentDirectory, "data"));
                return s_PersistentDataPath;
            }
        }
        public static void SetPersistentDataPath(string path)
        {
            s_PersistentDataPath = Path.GetFullPath(path);
            Directory.CreateDirectory(s_PersistentDataPath);
        }
        public static string dataPath => Path.GetFullPath(Engine.AssetsPath);
        /// <summary>
        /// A plain folder here, while on an Android player Unity gives a jar: URL inside the APK,
        /// which File APIs cannot open.
        /// </summary>
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Reads 30 until set, while Unity's default is -1, which on mobile also means 30 frames a
        /// second.
        /// </summary>
        public static int targetFrameRate { get; set; } = 30;
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// Nothing is opened here; the link is only handed to Engine.Note.
        /// </summary>
        public static void OpenURL(string url) => Engine.Note("Application.OpenURL: " + url);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name, SceneManagement.LoadSceneMode.Additive);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                }
                return s_Values;
            }
        }
        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Every set writes the whole file at once, while Unity keeps changes in memory until
            // Save or quit.
            Save();
        }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
            => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static int GetInt(string key, int defaultValue)
            => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        /// <summary>
        /// Any stored number is read, so a key set with SetInt comes back here as a float, and
        /// GetInt likewise accepts a whole float, while Unity keeps ints and floats apart and
        /// returns the default on a mismatch.
        /// </summary>
        public static float GetFloat(string key, float defaultValue)
            => Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Engine.s_GuiLines.Add("[" + text + "]");
            return Input.TakeGuiClick(text);
        }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => Engine.s_GuiLines.Add(text);
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Engine.s_GuiLines.Add("[" + text + "]");
            return Input.TakeGuiClick(text);
        }
    }

    public sealed class GUILayoutOption { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal Scene(string name, int handle) { this.name = name; this.handle = handle; }
        public string name { get; }
        public int handle { get; }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Engine.RequestLoad(sceneName, mode, true);
    }
}
