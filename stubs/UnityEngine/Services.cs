// Stand-in for the Unity engine's static services: Application (data folder, scene loads, OpenURL),
// Time, Screen (and SleepTimeout), Input (touches), Debug, Physics (gravity), PlayerPrefs (kept in a JSON
// file), Resources (reads the Resources folder beside the program), the TextAsset and Sprite assets,
// WWW/WWWForm (no network), and UnityEngine.SceneManagement (the active scene's name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder in GAME_DATA_PATH (read at each access), else ./data; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                string dir = string.IsNullOrEmpty(env) ? Path.Combine(Environment.CurrentDirectory, "data") : env;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static string loadedLevelName => EngineHost.CurrentScene;
        /// <summary>The scene loads at a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName) => EngineHost.QueueLoad(levelName);
        public static void OpenURL(string url) => EngineHost.Log("Application.OpenURL: " + url);
    }

    public static class Time
    {
        public static float deltaTime => 0.05f;
        public static float fixedDeltaTime => 0.05f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => time;
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout { public const int SystemSetting = -2; }

    public struct Touch { public Vector2 position { get; set; } }

    public static class Input
    {
        /// <summary>Empty unless the host sets one (EngineHost.SetTouch).</summary>
        public static Touch[] touches { get; internal set; } = new Touch[0];
    }

    public static class Debug { public static void Log(object message) => EngineHost.Log(message?.ToString() ?? "Null"); }

    public static class Physics { public static Vector3 gravity => new Vector3(0, -9.81f, 0); }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string storeDir;

        static Store S
        {
            get
            {
                string dir = Application.persistentDataPath;
                if (store == null || dir != storeDir)
                {
                    string file = Path.Combine(dir, "PlayerPrefs.json");
                    store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                    storeDir = dir;
                }
                return store;
            }
        }

        internal static void Forget() => store = null;

        /// <summary>A key holds one value of one kind; every change is saved at once.</summary>
        static void Put<T>(Func<Store, Dictionary<string, T>> pick, string key, T value)
        {
            Store s = S;
            s.Ints.Remove(key);
            s.Strings.Remove(key);
            pick(s)[key] = value;
            File.WriteAllText(Path.Combine(storeDir, "PlayerPrefs.json"), JsonSerializer.Serialize(s));
        }

        public static void SetInt(string key, int value) => Put(s => s.Ints, key, value);
        public static void SetString(string key, string value) => Put(s => s.Strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => S.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue) => S.Strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => S.Ints.ContainsKey(key) || S.Strings.ContainsKey(key);
    }

    public sealed class TextAsset : Object
    {
        internal TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public sealed class Sprite : Object { public Bounds bounds => new Bounds(Vector3.zero, new Vector3(1, 1, 0)); }

    public static class Resources
    {
        internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A .txt or .json file gives a TextAsset, a prefab line of the scene table a template GameObject,
        /// a Sprite request a blank Sprite; else null.</summary>
        static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Sprite)) return new Sprite { name = Path.GetFileName(path) };
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in new[] { ".txt", ".json" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            return systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? EngineHost.LoadPrefab(path) : null;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    /// <summary>No network: the fields go nowhere.</summary>
    public sealed class WWWForm { public void AddField(string fieldName, string value) { } }

    /// <summary>No network: every request ends at once with an error and no text.</summary>
    public sealed class WWW
    {
        public WWW(string url, WWWForm form) => error = "no network in this build (" + url + ")";
        public string error { get; }
        public string text => "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }

    public static class SceneManager { public static Scene GetActiveScene() => new Scene { name = EngineHost.CurrentScene }; }
}
