// Stand-in for Unity's engine services: Debug, Application, Time, Screen, Input, PlayerPrefs, Resources and asset/media types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Mirrors Unity's engine services for a console host. Logging goes to standard error, and the
    /// level, platform and clock come from EngineHost. The screen size and input are fixed,
    /// PlayerPrefs live in a tab-separated text file, and resources are text files or placeholders.
    /// </summary>
    public sealed class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public sealed class Application
    {
        public static void LoadLevel(string name)
        {
            EngineHost.RequestLevel(name);
        }

        public static void Quit()
        {
            EngineHost.Quit();
        }

        public static string loadedLevelName { get { return EngineHost.SceneName; } }

        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
    }

    public sealed class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// The screen is always 854 by 480 here, where Unity reports the real display size.
        /// </summary>
        public static int width { get { return 854; } }
        public static int height { get { return 480; } }
    }

    // No keyboard, mouse or touch reaches the console player: the player's commands stand for taps.
    public sealed class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static Touch GetTouch(int index) { return new Touch(); }
        public static bool anyKeyDown { get { return false; } }
        public static Vector3 mousePosition { get { return new Vector3(); } }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
    }

    /// <summary>Kept in the file EngineHost.PlayerPrefsFile names, one "key\ttype\tvalue" line each (tabs, newlines, backslashes escaped).</summary>
    public sealed class PlayerPrefs
    {
        internal static string file;
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Open(string path)
        {
            lock (values)
            {
                file = path;
                values.Clear();
                if (path == null || !File.Exists(path))
                    return;
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3)
                        continue;
                    string v = Unescape(f[2]);
                    values[Unescape(f[0])] = f[1] == "i" ? int.Parse(v) : f[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                }
            }
        }

        static void Save()
        {
            if (file == null)
                return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in values)
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string v = Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                lines.Add(Escape(p.Key) + "\t" + type + "\t" + Escape(v));
            }
            File.WriteAllLines(file, lines);
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                b.Append(c);
            }
            return b.ToString();
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (values)
            {
                object v;
                return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
            }
        }

        static void Set(string key, object value)
        {
            lock (values)
            {
                values[key] = value;
                // Every set and every successful DeleteKey rewrites the whole file at once,
                // whereas Unity keeps changes in memory until PlayerPrefs.Save or the application
                // quits.
                Save();
            }
        }

        public static void DeleteKey(string key)
        {
            lock (values)
                if (values.Remove(key))
                    Save();
        }

        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
    }

    public sealed class Resources
    {
        /// <summary>A TextAsset for &lt;ResourcesRoot&gt;/&lt;path&gt;.txt, else a placeholder prefab.</summary>
        public static Object Load(string path)
        {
            return EngineHost.LoadAsset(path, typeof(Object));
        }

        /// <summary>A TextAsset from the file when one is asked for and exists, else a blank placeholder of the type.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            return EngineHost.LoadAsset(path, systemTypeInstance);
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset() : this("")
        {
        }

        internal TextAsset(string text)
        {
            m_Text = text;
        }

        public string text { get { return m_Text; } }
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>Plays nothing (sound is a blank placeholder); keeps what it was told.</summary>
    public sealed class AudioSource : Behaviour
    {
        internal bool isPlaying;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public int priority { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found counts as the main one here, while Unity's Camera.main takes only a
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType(typeof(Camera)) as Camera; } }

        public Rect pixelRect { get { return new Rect { width = Screen.width, height = Screen.height }; } }

        /// <summary>
        /// Always gives a default ray, unlike Unity, which casts one from the camera through the
        /// screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Physics
    {
        /// <summary>Nothing is hit: there are no meshes or colliders in space.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
