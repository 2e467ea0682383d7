// Stands in for the Unity engine: Time, Input, KeyCode, Application, Debug, Resources.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 30f;
        public static float timeScale = 1;
        /// <summary>
        /// A fixed step of one thirtieth of a second times timeScale, so 1/60 at timeScale 0.5;
        /// Unity measures the real frame time instead.
        /// </summary>
        public static float deltaTime { get { return Frame * timeScale; } }
        public static float unscaledDeltaTime { get { return Frame; } }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        internal static int frameCount;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static bool backDown;
        public static bool multiTouchEnabled = true;
        /// <summary>
        /// Only Escape can read as pressed, and only while backDown is set; Unity reads the real
        /// keyboard for every key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return backDown && key == KeyCode.Escape; }
    }

    public static class Application
    {
        static string dataPath = "./save";
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }
        public static void OpenURL(string url) { Console.WriteLine("open URL " + url); }
        [Obsolete("Use SceneManager.LoadScene")] public static void LoadLevel(string name) { Host.RequestLoad(name, false); }
        [Obsolete("Use SceneManager.LoadScene")] public static void LoadLevelAdditive(string name) { Host.RequestLoad(name, true); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        static readonly System.Collections.Generic.Dictionary<string, Object> cache = new System.Collections.Generic.Dictionary<string, Object>();
        internal static void Clear() { cache.Clear(); }

        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var hit)) return hit;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var json = File.ReadAllText(file);
            var script = (string)Newtonsoft.Json.Linq.JObject.Parse(json)["m_Script"];
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null);
            if (type == null) { Debug.LogError("Resources.Load: no class " + script + " for " + path); return null; }
            var so = ScriptableObject.Create(type, json);
            so.name = Path.GetFileName(path);
            return cache[path] = so;
        }
    }
}
