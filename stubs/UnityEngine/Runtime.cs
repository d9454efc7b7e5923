// Stand-in for Unity 4.6's Time, Application, Screen, Input, Debug and PlayerPrefs (engine not
// available here). The host steps the time, feeds the input and builds the scenes that load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Unity exposes unscaledTime as a public property; here it is an internal field that only
        /// Advance raises.
        /// </summary>
        internal static float unscaledTime;

        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { time = deltaTime = unscaledTime = 0f; timeScale = 1f; }
    }

    public static class Application
    {
        /// <summary>
        /// Always true, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        internal static bool quitRequested;

        // Host: builds the named scene and gives its index, or -1 when there is no such scene.
        public static Func<string, int> SceneLoader;

        public static void LoadLevel(string name) { EngineLoop.pendingLevel = name; }

        /// <summary>
        /// Only sets a flag for the host to read; unlike a Unity player, nothing shuts down here.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        public static bool HasQuit { get { return quitRequested; } }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 600;
        /// <summary>
        /// Gives just the current size, unlike Unity, which lists every supported fullscreen
        /// resolution.
        /// </summary>
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = width, height = height } }; } }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum KeyCode
    {
        None = 0, Space = 32, Return = 13, Escape = 27, KeypadEnter = 271,
        A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Mouse0 = 323
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }

        // Host: a key goes down or up; a press is down for one frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); EndFrame(); mousePosition = Vector3.zero; }

        static KeyCode Named(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "space": return KeyCode.Space;
                case "enter": case "return": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                default: KeyCode k; return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
            }
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// An unknown key name reads as KeyCode.None and gives false, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetKey(string name) { return held.Contains(Named(name)); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyDown(string name) { return down.Contains(Named(name)); }

        /// <summary>
        /// A fixed map of four buttons, unlike Unity, which reads buttons from the Input Manager
        /// settings.
        /// </summary>
        static KeyCode[] Button(string name)
        {
            switch (name)
            {
                case "Fire1": return new[] { KeyCode.Mouse0 };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter };
                default: throw new ArgumentException("Input Button " + name + " is not setup.");
            }
        }

        public static bool GetButton(string buttonName) { return Button(buttonName).Any(held.Contains); }
        public static bool GetButtonDown(string buttonName) { return Button(buttonName).Any(down.Contains); }
        public static bool GetButtonUp(string buttonName) { return Button(buttonName).Any(up.Contains); }

        public static float GetAxisRaw(string axisName)
        {
            KeyCode neg, pos, neg2, pos2;
            if (axisName == "Horizontal") { neg = KeyCode.LeftArrow; pos = KeyCode.RightArrow; neg2 = KeyCode.A; pos2 = KeyCode.D; }
            else if (axisName == "Vertical") { neg = KeyCode.DownArrow; pos = KeyCode.UpArrow; neg2 = KeyCode.S; pos2 = KeyCode.W; }
            else throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            return (held.Contains(pos) || held.Contains(pos2) ? 1f : 0f) - (held.Contains(neg) || held.Contains(neg2) ? 1f : 0f);
        }

        /// <summary>
        /// No smoothing: gives the raw -1, 0 or 1, unlike Unity, whose GetAxis eases toward the
        /// input by sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        internal static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim());
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json"); } }

        internal static void Reset() { values = null; }

        static Dictionary<string, object> Values()
        {
            if (values != null && loadedFrom == FilePath) return values;
            loadedFrom = FilePath;
            values = new Dictionary<string, object>();
            if (File.Exists(loadedFrom))
                foreach (var p in JsonDocument.Parse(File.ReadAllText(loadedFrom)).RootElement.EnumerateObject())
                    values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
            return values;
        }

        public static int GetInt(string key, int defaultValue) { object v; return Values().TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue) { object v; return Values().TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        /// <summary>
        /// Writes the file at once, unlike Unity, which writes preferences on quit or on Save.
        /// </summary>
        public static void SetInt(string key, int value) { Values()[key] = value; Save(); }
        public static void SetString(string key, string value) { Values()[key] = value; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values())); }
    }
}
