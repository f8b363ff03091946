// Stand-in for the Unity engine (not the engine): the console, saved prefs, time, input, the application,
// resources, built-in components and the editor attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writes to standard output, which the tests capture, where Unity writes to its own
        /// console and log.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    // Every frame lasts a sixtieth of a second.
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get { return 1f / 60; } }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
        Mouse0, Mouse1, Mouse2
    }

    // The host presses keys and mouse buttons (Mouse0 to Mouse2) for the next frame; each is down and held
    // during that frame.
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Vector3 mousePosition;

        public static void Press(params KeyCode[] keys) { pressed.UnionWith(keys); }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKeyDown { get { return down.Count > 0; } }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // The host sets the platform and switches the network.
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs the URL here; Unity opens it in the browser or the matching app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    // A blank placeholder with a name.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    // Reads the data files of the Resources folder that the build copies beside the program.
    public static class Resources
    {
        /// <summary>
        /// Only text files come back, as TextAsset, and for any other T the cast gives null. A
        /// missing Resources folder throws here, whereas Unity loads other asset kinds and gives
        /// null when nothing is found.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = path } as T;
        }
    }

    // Screen and world units are the same here.
    public class Camera : Behaviour
    {
        /// <summary>
        /// Finds any camera here; Unity picks the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
