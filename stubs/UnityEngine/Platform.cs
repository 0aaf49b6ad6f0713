// Stand-in for UnityEngine's platform services: Application, Debug, Time, Screen, Input, Camera,
// Physics2D, PlayerPrefs (kept in a file) and Resources (read from the Resources folder beside the build).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { Chinese, Dutch, English, French, German, Greek, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Turkish, Unknown }

    public static class Application
    {
        // Not an app store install: the game's store-install check holds it on Main.
        public static ApplicationInstallMode installMode => ApplicationInstallMode.DeveloperBuild;

        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Always LinuxPlayer, whatever the host.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                CultureInfo neutral = language == "iv" ? CultureInfo.InvariantCulture : new CultureInfo(language);
                // A language the enum lacks gives English here, where Unity reports Unknown.
                return Enum.TryParse(neutral.EnglishName, out SystemLanguage found) ? found : SystemLanguage.English;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here; in Unity both sizes are read-only.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public enum KeyCode { None, Escape }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }

        public Vector2 position { get; set; }
    }

    public static class Input
    {
        private static bool mouseDown;
        private static KeyCode keyDown;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Always 0 here, so touch input never arrives.
        /// </summary>
        public static int touchCount => 0;

        /// <summary>The host's tap: mouse button 0 goes down at the point for the next frame.</summary>
        public static void PressMouse(Vector3 point)
        {
            mousePosition = point;
            mouseDown = true;
        }

        /// <summary>The host's key press, held for the next frame.</summary>
        public static void PressKey(KeyCode key) => keyDown = key;

        internal static void Clear()
        {
            mouseDown = false;
            keyDown = KeyCode.None;
        }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && keyDown == key;

        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Returns its argument unchanged, with no camera projection as in Unity;
        /// WorldToScreenPoint does the same.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is ignored: this returns the first active object whose BoxCollider2D,
            // centred on its position, contains the origin, while Unity casts a ray along the
            // direction.
            foreach (GameObject go in Engine.Live.Where(g => g.activeInHierarchy))
            {
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                Vector3 centre = go.transform.position;
                if (box != null && Math.Abs(origin.x - centre.x) <= box.size.x / 2 && Math.Abs(origin.y - centre.y) <= box.size.y / 2)
                    return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string path = "playerprefs.json";

        /// <summary>The file the preferences live in (set by the host and the tests).</summary>
        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Writes the file on every set, where Unity saves on quit or on PlayerPrefs.Save.
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        private static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(Values));
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!loaded.TryGetValue(path + ":" + systemTypeInstance.Name, out Object asset))
            {
                // Only .txt text assets and .png sprites are found, and the Sprite carries no
                // image data.
                if (systemTypeInstance == typeof(TextAsset) && File.Exists(file + ".txt"))
                    asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
                else if (systemTypeInstance == typeof(Sprite) && File.Exists(file + ".png"))
                    asset = new Sprite { name = Path.GetFileName(path) };
                else
                    return null;
                loaded[path + ":" + systemTypeInstance.Name] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;

        public HeaderAttribute(string header) => this.header = header;
    }

    public class PropertyAttribute : Attribute { }

    public class HideInInspector : Attribute { }
}
