// Stand-in for the engine's services (UnityEngine): Time, SceneManager, PlayerPrefs, Application,
// ScreenCapture, Resources, RemoteSettings, Debug, Input, Screen and the immediate-mode GUI label.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Game (scaled) time and real (unscaled) time, both advanced by the host's frames.</summary>
    public static class Time
    {
        static double scaled, unscaled, levelStart;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float time { get { return (float)scaled; } }
        public static double timeAsDouble { get { return scaled; } }
        public static float timeSinceLevelLoad { get { return (float)(scaled - levelStart); } }
        internal static double realtime { get { return unscaled; } }

        internal static void Advance(float dt, float unscaledDt)
        {
            frameCount++;
            deltaTime = dt;
            unscaledDeltaTime = unscaledDt;
            scaled += dt;
            unscaled += unscaledDt;
        }

        internal static void LevelLoaded() { levelStart = scaled; }

        internal static void ResetStatics()
        {
            scaled = unscaled = levelStart = 0;
            deltaTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.json in the data folder, read back at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                        {
                            string v = pair.Value.Substring(2);
                            values[pair.Key] = pair.Value[0] == 'i' ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var data = new Dictionary<string, string>();
            foreach (var pair in Values)
                data[pair.Key] = (pair.Value is int ? "i:" : "s:")
                    + Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            Directory.CreateDirectory(EngineHost.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data));
        }

        internal static void ResetStatics() { values = null; }
    }

    /// <summary>The data folder comes from the host; OpenURL and Quit are recorded for it to read.</summary>
    public static class Application
    {
        public static string LastOpenedUrl;
        public static bool QuitRequested;

        public static string persistentDataPath { get { return EngineHost.DataPath; } }
        public static void OpenURL(string url) { LastOpenedUrl = url; }
        /// <summary>As the engine does on quit, PlayerPrefs are saved.</summary>
        public static void Quit() { QuitRequested = true; PlayerPrefs.Save(); }

        internal static void ResetStatics()
        {
            LastOpenedUrl = null;
            QuitRequested = false;
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank screen-sized PNG; a relative name lands in the data folder, as on a phone.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // The file is written at once, during this call, while Unity takes the shot at the end
            // of the frame, once rendering is done.
            string path = Path.Combine(EngineHost.DataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            int w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, w);
            WriteInt(header, h);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });    // 8 bits, RGB
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var z = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + 3 * w];                // filter byte 0, black pixels
                for (int y = 0; y < h; y++)
                    z.Write(row);
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            File.WriteAllBytes(path, png.ToArray());
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
                body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    /// <summary>No assets here: every load returns null.</summary>
    public static class Resources
    {
        public static Object Load(string path) { return null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>No remote service here: every value is the default given.</summary>
    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue) { return defaultValue; }
    }

    /// <summary>Prints to the console while EngineHost.LogEnabled; the drawing calls draw nothing.</summary>
    public static class Debug
    {
        public static void Log(object message) { Print("", message); }
        /// <summary>
        /// The context object is ignored here, while Unity uses it to select and highlight that
        /// object when the Console message is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Print("", message); }
        public static void LogWarning(object message) { Print("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Print("Warning: ", message); }
        public static void LogError(object message) { Print("Error: ", message); }
        public static void LogError(object message, Object context) { Print("Error: ", message); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        static void Print(string kind, object message)
        {
            if (EngineHost.LogEnabled)
                Console.Out.WriteLine(kind + (message ?? "Null"));
        }
    }

    /// <summary>A mouse button is down for the one frame after EngineHost.ClickMouse.</summary>
    public static class Input
    {
        static readonly HashSet<int> down = new HashSet<int>();

        public static bool GetMouseButtonDown(int button) { return down.Contains(button); }

        internal static void Click(int button) { down.Add(button); }
        internal static void EndFrame() { down.Clear(); }
        internal static void ResetStatics() { down.Clear(); }
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.ScreenWidth; } }
        public static int height { get { return EngineHost.ScreenHeight; } }
    }

    /// <summary>Labels drawn this frame (cleared as each frame starts) are kept in Labels.</summary>
    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();

        /// <summary>
        /// The rectangle and style are ignored and the text is only recorded, while Unity draws the
        /// text inside that rectangle on screen.
        /// </summary>
        public static void Label(Rect position, string text) { Labels.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Labels.Add(text); }

        internal static void ResetStatics() { Labels.Clear(); }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name) { this.name = name; }

        public string name { get; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>LoadScene takes effect at the end of the frame (see EngineHost); an unknown name throws.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene(EngineHost.activeScene); }

        /// <summary>
        /// The mode passed is always Single, because LoadScene here takes no mode, while Unity
        /// reports the mode the scene was actually loaded with.
        /// </summary>
        internal static void OnLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
        internal static void ResetStatics() { sceneLoaded = null; }
    }
}
