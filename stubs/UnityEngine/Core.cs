// Stand-in for the Unity engine (UnityEngine.dll): Time, Debug, Application, Screen, Input, SystemInfo and PlayerPrefs (kept in a real file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Not smoothed: the same as deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Follows time directly instead of stepping by fixedDeltaTime as in Unity.
        /// </summary>
        public static float fixedTime { get { return time; } }
        public static float timeSinceLevelLoad { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float maximumDeltaTime { get; set; }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        static Time() { ResetTime(); }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Grows only by the step passed in, not by the wall clock as in Unity.
            realtimeSinceStartup += dt;
            // deltaTime is not capped at maximumDeltaTime here, unlike Unity.
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            frameCount++;
        }

        internal static void LevelLoaded() { timeSinceLevelLoad = 0f; }

        internal static void ResetTime()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeSinceLevelLoad = 0f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
            s_TimeScale = 1f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.Out.WriteLine(ToText(message)); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + ToText(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + ToText(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }

        static string ToText(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        static string s_PersistentDataPath;
        static string s_TemporaryCachePath;

        /// <summary>
        /// Writable fields preset to Android, Traditional Chinese and a local network, where Unity
        /// reports the real device.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.ChineseTraditional;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "4.6.0f3"; } }
        public static string loadedLevelName { get; private set; }
        public static int loadedLevel { get; private set; }
        public static bool isLoadingLevel { get { return false; } }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\').Replace('\\', '/') + "/Data"; } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null) s_PersistentDataPath = UserFolder("persistent");
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }
        public static string temporaryCachePath
        {
            get
            {
                if (s_TemporaryCachePath == null) s_TemporaryCachePath = UserFolder("cache");
                return s_TemporaryCachePath;
            }
            set { s_TemporaryCachePath = value; }
        }

        internal static string UserFolder(string leaf)
        {
            string dir = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.UserName, leaf);
            Directory.CreateDirectory(dir);
            return dir.Replace('\\', '/');
        }

        public static void LoadLevel(string name) { Host.RequestLevel(name, 0, false); }
        public static void LoadLevel(int index) { Host.RequestLevel(null, index, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Host.RequestLevel(levelName, 0, false); }
        public static AsyncOperation LoadLevelAsync(int index) { return Host.RequestLevel(null, index, false); }
        public static void LoadLevelAdditive(string name) { Host.RequestLevel(name, 0, true); }
        public static void LoadLevelAdditive(int index) { Host.RequestLevel(null, index, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Host.RequestLevel(levelName, 0, true); }
        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return Host.RequestLevel(null, index, true); }

        internal static void SetLevel(string name, int index) { loadedLevelName = name; loadedLevel = index; }
        internal static void ResetLevel() { loadedLevelName = ""; loadedLevel = 0; }

        public static void Quit()
        {
            // Does not end the program: the first call only sets Host.QuitRequested and sends
            // OnApplicationQuit through Host.SendToAll, and later calls do nothing; Unity closes
            // the player.
            if (Host.QuitRequested) return;
            Host.QuitRequested = true;
            Host.SendToAll("OnApplicationQuit", null);
        }

        /// <summary>
        /// Only logs the address; no browser opens.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        static Application() { ResetLevel(); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static float dpi = 160f;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait;
        public static bool autorotateToPortraitUpsideDown;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
        public static bool showCursor = true;

        public static Resolution currentResolution
        {
            get { Resolution r = new Resolution(); r.width = width; r.height = height; r.refreshRate = 60; return r; }
        }
        public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Input
    {
        public static bool multiTouchEnabled = true;
        /// <summary>
        /// No input ever arrives: no touches, keys, buttons or axes, and the mouse stays at zero.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { throw new IndexOutOfRangeException("Index out of bounds."); }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static string inputString { get { return ""; } }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKey(string name) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
    }

    public static class SystemInfo
    {
        // a device is this machine's user and its saved data (PlayerPrefs): each PlayerPrefs file plays on a device of its own
        static string s_Id;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id == null)
                {
                    // The SHA-1 hex of machine name, user name and PlayerPrefs file path, so
                    // another prefs file counts as another device; cached after the first read,
                    // unlike Unity's real device id.
                    byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName + "/" + PlayerPrefs.FilePath));
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in h) sb.Append(b.ToString("x2"));
                    s_Id = sb.ToString();
                }
                return s_Id;
            }
        }
        public static string deviceModel { get { return "Stand-in Device"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// Fixed figures, not this machine's.
        /// </summary>
        public static int systemMemorySize { get { return 2048; } }
        public static int graphicsMemorySize { get { return 256; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public static class PlayerPrefs
    {
        static string s_FilePath;
        static Dictionary<string, string> s_Values;

        public static string FilePath
        {
            get
            {
                if (s_FilePath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                    // Unity has no such member: the file comes from the UNITY_PLAYERPREFS
                    // environment variable, else a JSON file in the temporary user folder.
                    s_FilePath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Application.UserFolder("prefs"), "PlayerPrefs.json");
                }
                return s_FilePath;
            }
            // Setting the path drops the loaded values, so the next read loads the new file.
            set { s_FilePath = value; s_Values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(FilePath))
                        {
                            // A file that cannot be read or parsed leaves the values empty, with a
                            // warning.
                            Dictionary<string, string> read = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
                            if (read != null) s_Values = read;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read " + FilePath + ": " + e.Message);
                    }
                }
                return s_Values;
            }
        }

        public static void Save()
        {
            try
            {
                string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not write " + FilePath + ": " + e.Message);
            }
        }

        /// <summary>
        /// Each set rewrites the whole file at once, where Unity writes on Save or quit.
        /// </summary>
        static void Set(string key, string typed) { Values[key] = typed; Save(); }

        static bool Get(string key, char type, out string value)
        {
            string v;
            value = null;
            // Values keep a type prefix, e.g. SetInt("a", 5) stores "i:5"; GetString("a") then
            // finds no 's' prefix and gives the default, as Unity does for a key of another type.
            if (key == null || !Values.TryGetValue(key, out v) || v.Length < 2 || v[0] != type) return false;
            value = v.Substring(2);
            return true;
        }

        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + (value ?? "")); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            string v;
            int r;
            return Get(key, 'i', out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v;
            float r;
            return Get(key, 'f', out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Get(key, 's', out v) ? v : defaultValue;
        }

        public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (key != null && Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
