// Stand-in for Unity's engine services: Time (fixed 0.02 s frames), Screen (a portrait phone),
// the orthographic Camera, Input (mouse button 0, "Mouse X", keys) fed by the host, Debug,
// Application, SystemInfo, PlayerPrefs (kept in a file under persistentDataPath), Resources
// (TextAssets from the Resources folder beside the program, prefabs the host registered, blank
// placeholder sprites), ScreenCapture (a blank PNG: no renderer here), assets and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD;

        public static float time => (float)timeD;
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeD = 0;
            frameCount = 0;
        }

        internal static void Advance()
        {
            frameCount++;
            timeD = frameCount * 0.02;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// A new camera starts at size 16 here; Unity's default orthographic size is 5.
        /// </summary>
        public float orthographicSize = 16f;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                // The first enabled camera found counts here, whatever its tag; Unity's
                // Camera.main returns the first enabled camera tagged MainCamera.
                foreach (Camera c in Engine.FindAll(typeof(Camera), false))
                {
                    if (c.enabled) return c;
                }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            // The camera's rotation is ignored here: the point is offset along world x and y, and
            // its depth is added to the camera's z; Unity maps the point through the camera's full
            // transform.
            float x = center.x + (position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect;
            float y = center.y + (position.y / Screen.height - 0.5f) * 2f * orthographicSize;
            return new Vector3(x, y, center.z + position.z);
        }

        internal bool Sees(Vector3 point)
        {
            var center = transform.position;
            return Math.Abs(point.x - center.x) <= orthographicSize * aspect + 1f && Math.Abs(point.y - center.y) <= orthographicSize + 1f;
        }
    }

    /// <summary>Input as the host feeds it: Press / Release mouse button 0, MoveMouse for "Mouse X",
    /// PressKey for one frame's key down. Down and up flags last one frame.</summary>
    public static class Input
    {
        static bool held, down;
        static float mouseX;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        /// <summary>
        /// Mouse X reads zero here unless button 0 is held, and otherwise gives the last MoveMouse
        /// value on every frame until the host changes it; Unity reports the mouse's movement
        /// during the frame, whatever the buttons.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" && held ? mouseX : 0f;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void Press()
        {
            held = true;
            down = true;
        }

        public static void Release()
        {
            held = false;
        }

        public static void MoveMouse(float deltaX) => mouseX = deltaX;

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            down = false;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            held = false;
            mouseX = 0;
            EndFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("[log] " + message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Print("[warning] " + message);
        public static void LogError(object message) => Engine.Print("[error] " + message);
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = ".";
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0";
        public static string identifier => "com.example.fishing";
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static void OpenURL(string url) => Engine.Print("[url] " + url);

        public static void Quit() => Engine.Quit();
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "stand-in-device-" + Environment.MachineName.ToLowerInvariant();
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath; every set writes the file.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
                return values;
            }
        }

        internal static void Reset() => values = null;

        /// <summary>
        /// Both kinds of value share one string store here, so GetInt reads a string value that
        /// parses as a number and GetString reads an int's digits; Unity keeps each value's type
        /// and gives the default on a mismatch.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString());

        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>TextAssets come from the Resources folder beside the program; GameObject prefabs from
    /// the factory the host registered for the path's first folder; any Sprite is a blank placeholder.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<string, GameObject>> factories = new Dictionary<string, Func<string, GameObject>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static void RegisterPrefabs(string folder, Func<string, GameObject> build) => factories[folder] = build;

        internal static void Reset()
        {
            factories.Clear();
            loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (loaded.TryGetValue(key, out var cached)) return (T)cached;
            Object result = null;
            string leaf = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, leaf + ".*") : new string[0];
                if (files.Length > 0) result = new TextAsset(File.ReadAllText(files[0])) { name = leaf };
            }
            else if (typeof(T) == typeof(GameObject))
            {
                int slash = path.IndexOf('/');
                if (slash > 0 && factories.TryGetValue(path.Substring(0, slash), out var build))
                {
                    result = Engine.BuildPrefab(() => build(path.Substring(slash + 1)));
                }
            }
            else if (typeof(T) == typeof(Sprite))
            {
                result = new Sprite(leaf);
            }
            // Unity's Resources.Load returns null without a message; here a miss also logs a
            // warning, and the null is cached for that type and path.
            if (result == null) Debug.LogWarning("Resources.Load: nothing at " + path);
            loaded[key] = result;
            return (T)result;
        }
    }

    public static class ScreenCapture
    {
        // A 1x1 transparent PNG: there is no renderer to capture.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            Engine.AtEndOfFrame(() =>
            {
                File.WriteAllBytes(path, BlankPng);
                Engine.Print("[capture] " + filename + " (blank placeholder)");
            });
        }
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>A blank placeholder image, known by its name.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute() { }

        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is taken per attribute here; Unity's RequireComponent also has
        /// constructors that take two or three types.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
            Types = new[] { requiredComponent };
        }

        internal Type[] Types { get; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32,
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum SystemLanguage
    {
        ChineseTraditional = 41,
        English = 10,
        Japanese = 22,
    }
}
