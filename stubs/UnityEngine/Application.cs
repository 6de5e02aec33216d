// Part of the plain stand-in of the Unity engine (not Unity's code): Application settings (environment
// variables, read at each access), Time, Input, Screen, PlayerPrefs (a file), Debug and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine {
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum KeyCode { None = 0, Escape = 27, Space = 32, P = 112 }

    public static class Application {
        internal static string Setting(string name, string fallback) {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        static T Choice<T>(string name, T fallback) where T : struct { return (T)Enum.Parse(typeof(T), Setting(name, fallback.ToString()), true); }

        /// <summary>
        /// The platform comes from the UNITY_PLATFORM environment variable, Android when unset, and
        /// is read again at each access; in Unity it is the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return Choice("UNITY_PLATFORM", RuntimePlatform.Android); } }
        public static SystemLanguage systemLanguage { get { SystemLanguage l; return Enum.TryParse(Setting("UNITY_SYSTEM_LANGUAGE", "English"), true, out l) ? l : SystemLanguage.Unknown; } }
        public static NetworkReachability internetReachability { get { return Choice("UNITY_INTERNET_REACHABILITY", NetworkReachability.ReachableViaLocalAreaNetwork); } }
        public static string version { get { return Setting("UNITY_VERSION", "1.0.0"); } }
        public static string streamingAssetsPath { get { return Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); } }

        public static string persistentDataPath {
            get {
                string home = Environment.GetEnvironmentVariable("HOME");
                string p = Setting("UNITY_PERSISTENT_DATA_PATH", string.IsNullOrEmpty(home) ? Path.GetTempPath() : Path.Combine(home, ".local", "share", "cball"));
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// OpenURL and Quit here only print a line to stdout; Unity opens the URL with the system's
        /// handler and quits the player.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); }
    }

    public static class SystemInfo {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        /// <summary>
        /// A fixed text in this stub; Unity reports the model of the device it runs on.
        /// </summary>
        public static string deviceModel { get { return "Stand-in device"; } }
    }

    public static class Screen {
        public static int width { get { return int.Parse(Application.Setting("UNITY_SCREEN_WIDTH", "720")); } }
        public static int height { get { return int.Parse(Application.Setting("UNITY_SCREEN_HEIGHT", "1280")); } }
    }

    /// <summary>Simulated: each Player.Step advances unscaled time by 1/60 s and scaled time by that times timeScale.</summary>
    public static class Time {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    /// <summary>Fed by Player.MovePointer, PointerDown/PointerUp and Key.</summary>
    public static class Input {
        internal static HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static bool held;

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKey { get { return held || down.Count > 0; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, read on first use, written on each set.</summary>
    public static class PlayerPrefs {
        internal static Dictionary<string, string> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs {
            get {
                return prefs ?? (prefs = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>());
            }
        }

        // Values are stored as "i:5", "f:0.5" or "s:text"; a key read as another type gives the default, as in Unity.
        static string Get(string key, char type) {
            return Prefs.TryGetValue(key, out string v) && v[0] == type ? v.Substring(2) : null;
        }

        static void Set(string key, char type, string value) {
            Prefs[key] = type + ":" + value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, 's', value); }
    }

    /// <summary>Log to stdout; warnings, errors and exceptions to stderr.</summary>
    public static class Debug {
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + (message ?? "Null")); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + (message ?? "Null")); }
        /// <summary>
        /// Internal here, while Unity's Debug.LogException is public, so only code in this assembly
        /// can call it.
        /// </summary>
        internal static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }
}
