// Stand-in for the Unity engine (not the engine itself): time, input, application, preferences,
// resources and scene loading as the game's scripts use them, written from Unity's documented
// behaviour. Input is what the host sets; preferences are kept in a file in the working directory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        // Host side: the key is down during the next frame.
        public static void PressKey(KeyCode key) { down.Add(key); }

        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static Vector3 acceleration { get; set; }

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

        internal static void EndFrame() { down.Clear(); }

        internal static void Clear()
        {
            down.Clear();
            axes.Clear();
            acceleration = mousePosition = Vector3.zero;
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese,
        Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Hungarian, Unknown
    }

    public static class Application
    {
        // The machine's culture, by its English language name ("Russian", "German", ...).
        public static SystemLanguage systemLanguage {
            get {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && !c.Equals(CultureInfo.InvariantCulture)) c = c.Parent;
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }

        public static string version { get { return "1.0"; } }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        public static void Quit() { Environment.Exit(0); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// <summary>
    /// Kept in memory and in PlayerPrefs.txt in the working directory, one "key, type, value" line
    /// a preference, so saved progress survives a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs {
            get {
                if (prefs == null) {
                    prefs = new Dictionary<string, object>();
                    if (System.IO.File.Exists(File)) {
                        foreach (string line in System.IO.File.ReadAllLines(File)) {
                            string[] f = line.Split('\t');
                            if (f.Length != 3) continue;
                            string value = Uri.UnescapeDataString(f[2]);
                            prefs[Uri.UnescapeDataString(f[0])] = f[1] == "i" ? int.Parse(value) : (object)value;
                        }
                    }
                }
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            System.IO.File.WriteAllLines(File, prefs.Select(p => Uri.EscapeDataString(p.Key) + "\t" + (p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Value.ToString())));
        }

        public static int GetInt(string key) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : 0; }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static string GetString(string key) { return Prefs.TryGetValue(key, out object v) && v is string s ? s : ""; }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void DeleteAll()
        {
            Prefs.Clear();
            System.IO.File.Delete(File);
        }

        internal static void Unload() { prefs = null; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab or a material that the host registered under the path, a TextAsset from the
        /// Resources folder beside the game, or null.
        /// </summary>
        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine.prefabs.TryGetValue(path, out Func<GameObject> build) && (systemTypeInstance == null || systemTypeInstance == typeof(GameObject))) {
                return new GameObject(Path.GetFileName(path), build);
            }
            if (Engine.materials.TryGetValue(path, out Material m) && (systemTypeInstance == null || systemTypeInstance == typeof(Material))) {
                return m;
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null && (systemTypeInstance == null || systemTypeInstance == typeof(TextAsset))) {
                return new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
            }
            return null;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>There is no network here: a request completes at once with an empty text.</summary>
    public class WWW
    {
        public WWW(string url) { }

        public string text { get { return ""; } }

        public float progress { get { return 1f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>A load takes effect at the end of a frame, through the builder that the host
    /// registered for the build index.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.pendingScene = sceneBuildIndex;
            Engine.loadFrames = 0;
        }

        // A load in the background takes half a second.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            Engine.loadFrames = 25;
            return Engine.pendingLoad = new AsyncOperation();
        }

        // Scenes load one at a time here, so the previous scene is already gone.
        public static bool UnloadScene(int sceneBuildIndex) { return true; }
    }
}
