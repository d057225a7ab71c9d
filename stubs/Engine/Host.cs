// Stand-in for Unity's player loop (EngineHost drives frames for examples/tests), Time, Input, Debug and Application.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Drives the stand-in engine: a fresh world, frames of simulated time, scenes, prefabs, resources and input.</summary>
    public static class EngineHost
    {
        /// <summary>Simulated seconds per frame.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Every log line the game printed, as printed (errors start with "Error: ", warnings with "Warning: ").</summary>
        public static readonly List<string> Logs = new List<string>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static string dataPath;

        /// <summary>Where PlayerPrefs and the game's files go; defaults to $GAME_PERSISTENT_DATA_PATH or ~/.local/share/zombie-shooter.</summary>
        public static string PersistentDataPath
        {
            get => dataPath ??= Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH") ??
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "zombie-shooter");
            set { PlayerPrefs.Flush(); dataPath = value; PlayerPrefs.Load(); }
        }

        /// <summary>Destroys everything (also DontDestroyOnLoad objects), zeroes time, clears registrations, input and logs; reloads PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parent == null).ToArray()) Engine.DestroyNow(g);
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.coroutines.Clear(); Engine.destroyQueue.Clear();
            scenes.Clear(); resources.Clear(); Resources.texts.Clear(); Logs.Clear();
            Time.Reset(); Input.Reset(); Physics.contacts.Clear();
            SceneManager.Reset();
            PlayerPrefs.Flush();
            PlayerPrefs.Load();
        }

        /// <summary>One frame: time, physics and triggers, Start, Update, coroutines, animators, LateUpdate, end-of-frame coroutines, destroys, scene load.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.NextFrame();
            // Physics runs once per Step with that frame's time, where Unity steps physics on a
            // fixed timestep that can run zero or several times within one frame.
            Physics.Simulate();
            Engine.Broadcast("Start", true);
            Engine.Broadcast("Update");
            Engine.RunCoroutines(false);
            Animator.UpdateAll();
            Engine.Broadcast("LateUpdate");
            Engine.RunCoroutines(true);
            Engine.ProcessDestroys();
            SceneManager.ProcessPending();
            PlayerPrefs.Flush();
        }

        /// <summary>Steps frames for the given simulated seconds or until the condition holds (checked before each frame); returns whether it held.</summary>
        public static bool Run(float seconds, Func<bool> until = null)
        {
            for (float t = 0; t < seconds - 1e-6f; t += FrameTime)
            {
                if (until != null && until()) return true;
                Step();
            }
            return until != null && until();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>A GameObject outside the scene: it gets no messages, Find* does not see it, Instantiate clones it.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, false);

        public static void AddResource(string path, Object obj) => resources[path] = obj;

        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static Vector3 MousePosition { get => Input.mousePosition; set => Input.mousePosition = value; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static int renderedFrameCount => frameCount;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            // Grows by the simulated frame time, where Unity's realtimeSinceStartup follows the
            // wall clock.
            realtimeSinceStartup += dt;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Reset()
        {
            time = unscaledTime = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
            timeScale = 1; frameCount = 0;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>(),
            down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        internal static void Set(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) pressed.Add(key);
            else if (!isDown && held.Remove(key)) released.Add(key);
        }
        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(pressed); up.UnionWith(released);
            pressed.Clear(); released.Clear();
        }
        internal static void Reset() { held.Clear(); pressed.Clear(); released.Clear(); down.Clear(); up.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
    }

    public enum KeyCode
    {
        Escape = 27, Space = 32, Minus = 45, Semicolon = 59, Equals = 61,
        A = 97, C = 99, D = 100, H = 104, I = 105, P = 112, Q = 113, R = 114, W = 119, Z = 122,
        F3 = 284, F4, F5, F6, F7, Mouse0 = 323
    }

    public static class Debug
    {
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Exception: " + exception);

        static void Write(string line)
        {
            EngineHost.Logs.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get { string p = EngineHost.PersistentDataPath; Directory.CreateDirectory(p); return p; } }
        /// <summary>
        /// The program's base directory, where Unity gives the game's data folder (the Assets
        /// folder in the editor).
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// A fixed string, where Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Only logs the URL, where Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }
}
