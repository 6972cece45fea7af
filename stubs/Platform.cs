// Stand-in for the Unity engine's platform side: screen, cursor, application, debug log, player prefs and inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum ScreenOrientation { Portrait, AutoRotation }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        /// <summary>
        /// The fullscreen argument is ignored in this stub; Unity's SetResolution also switches the
        /// fullscreen mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum CursorMode { ForceSoftware }

    public static class Cursor
    {
        /// <summary>
        /// Does nothing here, where Unity replaces the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer }

    public static class Application
    {
        public static bool isEditor => false;
        /// <summary>
        /// Fixed values in this stub: never the editor and always LinuxPlayer, where Unity reports
        /// the platform it actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;

        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PirateShipGame");

        // The folder is made when read; the host and tests may point it elsewhere.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        // No browser here: the URL is printed instead.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        /// <summary>
        /// These Draw calls draw nothing here; Unity shows such lines in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    // Kept in memory and in prefs.txt under Application.persistentDataPath, one `key<TAB>type<TAB>value`
    // per line. The file is read on first use and again whenever persistentDataPath has changed.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string loadedDir;

        static string Load()
        {
            string dir = Application.persistentDataPath;
            if (dir == loadedDir) return dir;
            loadedDir = dir;
            values.Clear();
            string file = Path.Combine(dir, "prefs.txt");
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    int b = line.LastIndexOf('\t'), a = b > 0 ? line.LastIndexOf('\t', b - 1) : -1;
                    if (a < 0) continue;
                    string key = line.Substring(0, a), type = line.Substring(a + 1, b - a - 1), v = line.Substring(b + 1);
                    if (type == "int" && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                    else if (type == "float" && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                }
            return dir;
        }

        static void Write()
        {
            var lines = new List<string>();
            foreach (var kv in values)
                lines.Add(kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            File.WriteAllLines(Path.Combine(Load(), "prefs.txt"), lines);
        }

        /// <summary>
        /// Each Set rewrites prefs.txt at once, whereas Unity writes prefs to disk on
        /// PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Load(); values[key] = value; Write(); }

        static T Get<T>(string key, T defaultValue)
        {
            Load();
            return values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static float GetFloat(string key) => Get(key, 0f);
        public static void SetFloat(string key, float value) => Set(key, value);
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.EventSystems
{
    // Only here so that `using UnityEngine.EventSystems;` (PlayerMovement.cs) names an existing namespace.
    public class EventSystem : MonoBehaviour { }
}
