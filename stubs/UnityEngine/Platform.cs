// Stand-in for the Unity engine's time, input, platform, storage and logging (Time, Input, Screen,
// Application, PlayerPrefs, JsonUtility, Debug) and the inspector attributes. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        private static float frameDelta;

        public static float deltaTime => frameDelta * timeScale;
        public static float time => (float)now;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        /// <summary>Host: runs one frame of the given length.</summary>
        public static void Step(float seconds)
        {
            frameCount++;
            frameDelta = seconds;
            now += deltaTime;
            Runtime.Frame();
            Input.EndFrame();
        }

        /// <summary>Host: destroys every object and starts the clock again.</summary>
        public static void Reset()
        {
            Runtime.Reset();
            now = 0;
            timeScale = 1f;
            AudioListener.volume = 1f;
            Input.Clear();
        }
    }

    public enum KeyCode
    {
        A, D, E, Q, R, S, T, W,
        Alpha1, Alpha2, Alpha3,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static Touch[] current = new Touch[0];

        /// <summary>Host: presses or lets go of a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) pressed.Add(key);
            if (!down) held.Remove(key);
        }

        /// <summary>Host: the touches of the coming frame.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            current = touches;
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            current = new Touch[0];
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>-1, 0 or 1 from the held keys, without smoothing.</summary>
        public static float GetAxis(string axisName)
        {
            bool positive, negative;
            switch (axisName)
            {
                case "Horizontal":
                    positive = GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow);
                    negative = GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow);
                    break;
                case "Vertical":
                    positive = GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow);
                    negative = GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow);
                    break;
                default:
                    throw new ArgumentException($"Input Axis {axisName} is not setup.");
            }
            return (positive ? 1f : 0f) - (negative ? 1f : 0f);
        }

        public static int touchCount => current.Length;

        public static Touch[] touches => current.ToArray();
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080, unlike Unity, which reports the real size of
        /// the window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum RuntimePlatform
    {
        WindowsEditor,
        WindowsPlayer,
        Android
    }

    public enum SystemLanguage
    {
        English,
        Russian,
        Ukrainian,
        Belarusian,
        Unknown
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

        /// <summary>
        /// Host: where saves and preferences are kept; beside the program unless the host moves it. The
        /// folder exists whenever it is read, as it does on a device.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(dataPath).FullName; }
            set { dataPath = value; }
        }

        /// <summary>Host: the device the game runs on.</summary>
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

        public static bool isMobilePlatform => platform == RuntimePlatform.Android;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only four languages are told apart and every other culture gives Unknown,
                // whereas Unity names many more languages.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "ru": return SystemLanguage.Russian;
                    case "uk": return SystemLanguage.Ukrainian;
                    case "be": return SystemLanguage.Belarusian;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>Host: raised by Quit, so the host can end.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            // Nothing closes here beyond raising the event, while Unity's Quit shuts the player
            // down.
            quitting?.Invoke();
        }
    }

    /// <summary>Preferences kept as JSON in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, string> Read()
        {
            // Every read opens the file and every SetString rewrites it at once, whereas Unity's
            // PlayerPrefs keep values in memory and write them on Save or on quit.
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static string GetString(string key) => Read().TryGetValue(key, out var value) ? value : "";

        public static void SetString(string key, string value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public properties and public fields and skips private fields
        /// marked SerializeField, unlike Unity's JsonUtility, which takes public and SerializeField
        /// fields but no properties.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped here, whereas Unity adds the required component whenever a component
        /// carrying this attribute is added.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : Attribute
    {
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class SerializeField : Attribute
    {
    }
}
