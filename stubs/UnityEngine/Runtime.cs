// Stand-in for the Unity engine's runtime services: Time, Input, Application, Debug, PlayerPrefs, Resources,
// ScriptableObject and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public static class Time
    {
        internal static double timeAsDouble;
        static double unscaled;
        internal static bool inFixedStep;
        static float delta;

        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 0.02 with no setter, while Unity's fixedDeltaTime defaults to 0.02 and can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeAsDouble;
        public static float unscaledTime => (float)unscaled;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaled += dt;
            delta = dt * timeScale;
            timeAsDouble += delta;
        }

        internal static void Reset()
        {
            timeAsDouble = 0;
            unscaled = 0;
            delta = 0;
            unscaledDeltaTime = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None, Space, Return, Escape, Backspace, Tab,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>The host sets the input for the next frame; downs and ups last that one frame.</summary>
    public static class Input
    {
        static bool held;
        static bool down;
        static bool up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// A held or just-released mouse press counts as one touch here; in Unity mouse input does
        /// not add to touchCount.
        /// </summary>
        public static int touchCount => held || up ? 1 : 0;
        public static bool anyKey => held || keysDown.Count > 0;

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void Press(Vector3 position)
        {
            mousePosition = position;
            held = true;
            down = true;
        }

        public static void Release(Vector3 position)
        {
            mousePosition = position;
            held = false;
            up = true;
        }

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame()
        {
            down = false;
            up = false;
            keysDown.Clear();
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        WebGLPlayer
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>The host sets platform, reachability and the data path.</summary>
    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
        public static string persistentDataPath { get; set; } = "save";

        /// <summary>
        /// Only prints the address to Engine.Output; Unity hands it to the browser or system.
        /// </summary>
        public static void OpenURL(string url) => Engine.Output.WriteLine("open url: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output.WriteLine(message == null ? "Null" : message.ToString());

        public static void LogException(Exception e) => Engine.Output.WriteLine("Exception: " + e);

        /// <summary>
        /// Prints the segment instead of drawing it; Unity draws it in the Scene view for duration
        /// seconds.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) =>
            Engine.Output.WriteLine("line: " + start + " to " + end + " " + color + " for " + duration + " s");
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        internal static JObject Read(string file)
        {
            string path = Path.Combine(Application.persistentDataPath, file);
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        internal static void Write(string file, JObject data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, file), data.ToString());
        }

        /// <summary>
        /// Each set reads and rewrites the whole file at once, so values persist at once; Unity
        /// keeps them in memory until PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, JToken value)
        {
            JObject data = Read("PlayerPrefs.json");
            data[key] = value;
            Write("PlayerPrefs.json", data);
        }

        public static int GetInt(string key, int defaultValue = 0) => Read("PlayerPrefs.json")[key]?.Value<int>() ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Read("PlayerPrefs.json")[key]?.Value<string>() ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// Data assets are JSON files Resources/PATH.asset beside the program, whose m_Script names the class;
    /// registered prefabs come back as they are; other art is a blank placeholder named after its path.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        /// <summary>Takes the object out of the scene and serves it at path.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.parent = null;
            Engine.roots.Remove(prefab);
            prefab.inScene = false;
            prefabs[path] = prefab;
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab))
            {
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            if (loaded.TryGetValue((path, type), out Object cached))
            {
                return cached;
            }
            Object result = null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
            if (File.Exists(file))
            {
                JObject json = JObject.Parse(File.ReadAllText(file));
                string script = (string)json["m_Script"];
                Type assetType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).FirstOrDefault(t => t != null);
                var asset = (Object)json.ToObject(assetType, JsonSerializer.Create(new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace }));
                asset.name = Path.GetFileName(path);
                result = type.IsInstanceOfType(asset) ? asset : null;
            }
            else if (type == typeof(Object) || type == typeof(GameObject))
            {
                // A path with no asset file gives a fresh empty GameObject here, registered as a
                // prefab, where Unity's Resources.Load returns null.
                result = new GameObject(Path.GetFileName(path));
                RegisterPrefab(path, (GameObject)result);
            }
            else if (new[] { typeof(Mesh), typeof(Material), typeof(Texture), typeof(Sprite), typeof(AudioClip), typeof(U2D.SpriteAtlas) }.Contains(type))
            {
                result = (Object)Activator.CreateInstance(type);
                result.name = Path.GetFileName(path);
            }
            loaded[(path, type)] = result;
            return result;
        }
    }
}
