// Stand-in for the Unity engine (UnityEngine): Debug, Application, PlayerPrefs, Screen, Input, SystemInfo,
// their enums, engine exceptions and the Android bridge (never reached outside Android).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Fixed at false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        static void Write(string level, object message) { Console.Out.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString())); }

        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning", string.Format(format, args)); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error", string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Application
    {
        /// <summary>
        /// Unity picks a per-platform folder; here it comes from UNITY_PERSISTENT_DATA_PATH, or
        /// else a temp folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.WebGLPlayer; } }
        /// <summary>
        /// Fixed here; Unity returns the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.example.wordgame"; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        // Sends OnApplicationQuit and raises Engine.QuitRequested; the host decides what to do next.
        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.SendToActive("OnApplicationQuit");
        }
    }

    // Kept as JSON (PlayerPrefs.json under persistentDataPath), read lazily and written on every change.
    public static class PlayerPrefs
    {
        static JObject data;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static JObject Data
        {
            get
            {
                string path = FilePath;
                if (data != null && loadedFrom == path) return data;
                data = new JObject();
                loadedFrom = path;
                if (File.Exists(path))
                {
                    try { data = JObject.Parse(File.ReadAllText(path)); }
                    catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
                }
                return data;
            }
        }

        internal static void DropCache() { data = null; }

        static void Set(string key, JToken value) { Data[key] = value; Save(); }

        static JToken Get(string key, JTokenType type)
        {
            JToken t;
            return Data.TryGetValue(key, out t) && t.Type == type ? t : null;
        }

        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue((double)value)); }
        public static void SetString(string key, string value) { Set(key, new JValue(value ?? "")); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { JToken t = Get(key, JTokenType.Integer); return t == null ? defaultValue : (int)t; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { JToken t = Get(key, JTokenType.Float); return t == null ? defaultValue : (float)t; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { JToken t = Get(key, JTokenType.String); return t == null ? defaultValue : (string)t; }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.RemoveAll(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, Data.ToString(Formatting.Indented)); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get { return 420f; } }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// Takes effect at once here; Unity applies a new resolution only when the current frame
        /// ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    // Driven by the stand-in-only PressKey and SetMouse; "down" and "up" hold for the next Step only.
    public static class Input
    {
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Vector3 mouse;
        static bool mouseHeld, pendingPress, pendingRelease, pressedThisFrame, releasedThisFrame;

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get { return false; } }
        public static int touchCount { get { return 0; } }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || pressedThisFrame; } }
        /// <summary>
        /// The device's acceleration in g; a test sets it as the device's motion would.
        /// </summary>
        public static Vector3 acceleration { get; set; }

        /// <summary>
        /// Only button 0 is modelled; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressedThisFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && releasedThisFrame; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Same as GetKeyDown here, so a pressed key counts as held for one frame only; in Unity
        /// GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Always false here; Unity gives true in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) { return false; }

        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        public static void SetMouse(Vector3 position, bool down)
        {
            mouse = position;
            if (down == mouseHeld) return;
            mouseHeld = down;
            if (down) pendingPress = true; else pendingRelease = true;
        }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();
            pressedThisFrame = pendingPress;
            releasedThisFrame = pendingRelease;
            pendingPress = pendingRelease = false;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            pressedThisFrame = releasedThisFrame = false;
        }

        internal static void Reset()
        {
            EndFrame();
            pendingKeys.Clear();
            mouse = acceleration = Vector3.zero;
            mouseHeld = pendingPress = pendingRelease = false;
            multiTouchEnabled = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
    }

    public sealed class TouchScreenKeyboard
    {
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get { return true; } }
        public static bool isSupported { get { return false; } }
    }

    public class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException(string message) : base(message) { }
    }

    // Android-only code paths: constructing one means the game took a branch that needs a real device.
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw new NotSupportedException("AndroidJavaObject " + className + ": no Android runtime"); }
        protected AndroidJavaObject() { }

        public void Call(string methodName, params object[] args) { throw new NotSupportedException(); }
        public T Call<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
        public void CallStatic(string methodName, params object[] args) { throw new NotSupportedException(); }
        public T CallStatic<T>(string methodName, params object[] args) { throw new NotSupportedException(); }
        public T Get<T>(string fieldName) { throw new NotSupportedException(); }
        public T GetStatic<T>(string fieldName) { throw new NotSupportedException(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new NotSupportedException("AndroidJavaClass " + className + ": no Android runtime"); }
    }

    /// <summary>
    /// Backed by Json.NET, which also handles properties and dictionaries; Unity's JsonUtility
    /// reads only serializable fields.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
        public static string ToJson(object obj, bool prettyPrint) { return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite); }
    }
}
