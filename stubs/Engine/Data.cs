// Stand-in for Unity's PlayerPrefs (a JSON file under persistentDataPath), Resources, TextAsset and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static bool dirty;
        static string File => Path.Combine(EngineHost.PersistentDataPath, "playerprefs.json");

        static PlayerPrefs()
        {
            Load();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();
        }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            dirty = false;
            if (!System.IO.File.Exists(File)) return;
            var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(System.IO.File.ReadAllText(File));
            foreach (var kv in stored)
                values[kv.Key] = kv.Value[0] == "i" ? int.Parse(kv.Value[1], CultureInfo.InvariantCulture)
                    : kv.Value[0] == "f" ? float.Parse(kv.Value[1], CultureInfo.InvariantCulture) : (object)kv.Value[1];
        }

        internal static void Flush() { if (dirty) Save(); }

        public static void Save()
        {
            var stored = values.ToDictionary(kv => kv.Key, kv => kv.Value is int i ? new[] { "i", i.ToString(CultureInfo.InvariantCulture) }
                : kv.Value is float f ? new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) } : new[] { "s", (string)kv.Value });
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(stored));
            dirty = false;
        }

        static void Set(string key, object value) { values[key] = value; dirty = true; }
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => dirty |= values.Remove(key);
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Here only Resources.Load creates a TextAsset, because this constructor is internal;
        /// Unity also offers a public constructor that takes the text.
        /// </summary>
        internal TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();

        /// <summary>A registered object, else a text file Resources/path.txt|.json|.bytes beside the program.</summary>
        public static Object Load(string path)
        {
            if (EngineHost.resources.TryGetValue(path, out Object o)) return o;
            if (texts.TryGetValue(path, out TextAsset t)) return t;
            foreach (string ext in new[] { ".txt", ".json", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (System.IO.File.Exists(file)) return texts[path] = new TextAsset(System.IO.File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object o = Load(path);
            return o as T ?? (o as GameObject)?.GetComponent<T>();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        static string active = "";
        static (string name, LoadSceneMode mode)? pending;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>The load happens at the end of the frame: a single load first destroys the scene's objects (not DontDestroyOnLoad ones).</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (EngineHost.scenes.ContainsKey(sceneName)) pending = (sceneName, mode);
            else Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
        }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            var (name, mode) = pending.Value;
            pending = null;
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) Engine.DestroyNow(g);
                active = name;
                Time.timeSinceLevelLoad = 0;
            }
            Engine.loading = true;
            try { EngineHost.scenes[name](); }
            finally { Engine.loading = false; }
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null).ToArray()) if (g.Live) Engine.Activate(g);
            Engine.ProcessDestroys(); // objects that destroyed themselves while the scene was built (duplicate singletons) go before its first frame
        }

        internal static void Reset() { active = ""; pending = null; }
    }
}
