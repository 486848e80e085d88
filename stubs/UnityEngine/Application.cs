// Stand-in for Unity's Application, Resources, Debug, PlayerPrefs (a file under persistentDataPath) and iPhoneUtils.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }


    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get; internal set; } = -1;
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static string persistentDataPath { get { return Host.persistentDataPath; } }
        public static string dataPath { get { return Host.dataPath; } }
        public static RuntimePlatform platform { get { return Host.platform; } }
        /// <summary>
        /// Always false in this stub; Unity reports true while the game runs inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isLoadingLevel { get; internal set; }

        public static void LoadLevel(string name) { Host.QueueLoad(name, false, 0); }
        public static void LoadLevel(int index) { LoadLevel(Host.SceneName(index)); }
        public static void LoadLevelAdditive(string name) { Host.QueueLoad(name, true, 0); }
        public static void LoadLevelAdditive(int index) { LoadLevelAdditive(Host.SceneName(index)); }
        public static AsyncOperation LoadLevelAsync(string name) { return Host.QueueLoad(name, false, 4); }
        public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Host.SceneName(index)); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Host.QueueLoad(name, true, 4); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return LoadLevelAdditiveAsync(Host.SceneName(index)); }

        /// <summary>
        /// Only prints the URL, where Unity would open it in the system browser or the matching
        /// app.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("[url] " + url); }
        /// <summary>
        /// Prints and raises Host.QuitRequested instead of closing the player as Unity does.
        /// </summary>
        public static void Quit() { Host.Print("[quit]"); Host.QuitRequested = true; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            Object o;
            return Host.assets.TryGetValue(path, out o) && o && type.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// Returns an operation that is already finished and unloads nothing; in Unity the unload
        /// runs asynchronously and isDone turns true later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true, progressValue = 1f }; }
        /// <summary>
        /// Does nothing, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object o) { }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity reports true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Host.Print("[log] " + message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Host.Print("[warning] " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Host.Print("[error] " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Host.Print("[exception] " + e); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        /// <summary>
        /// The drawing helpers and Break do nothing, whereas Unity draws these lines in the Scene
        /// view and Break pauses the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }

    // kept in PlayerPrefs.txt under Host.persistentDataPath, written on every change
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Host.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (prefs != null && loadedFrom == FilePath) return prefs;
                loadedFrom = FilePath;
                prefs = new Dictionary<string, string>();
                if (File.Exists(loadedFrom))
                    foreach (string line in File.ReadAllLines(loadedFrom))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) prefs[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return prefs;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        static void Put(string key, string value)
        {
            Data[key] = value;
            Save();
        }
        static string Get(string key, char type)
        {
            string v;
            return Data.TryGetValue(key, out v) && v.Length > 0 && v[0] == type ? v.Substring(1) : null;
        }

        public static void SetInt(string key, int value) { Put(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Put(key, "s" + value); }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Host.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in Data) lines.Add(Escape(p.Key) + "\t" + Escape(p.Value));
            File.WriteAllLines(FilePath, lines);
        }

        internal static void Forget() { prefs = null; loadedFrom = null; }
    }

    public static class iPhoneUtils
    {
        static int lastFrame = -2;

        // printed once for a run of vibrations on consecutive frames
        public static void Vibrate()
        {
            Host.vibrateCount++;
            if (Time.frameCount - lastFrame > 1) Host.Print("[vibrate]");
            lastFrame = Time.frameCount;
        }
    }

}
