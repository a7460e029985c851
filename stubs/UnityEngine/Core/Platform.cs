// Stand-in for the engine's device side (UnityEngine): Application, Screen, Input, Debug and their enums.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
        /// <summary>
        /// Always "1.0" here, while Unity returns the version set for the project.
        /// </summary>
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => EngineHost.Reachability;
        /// <summary>
        /// Only writes the address to the output, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Output?.Invoke("[OpenURL] " + url);
        public static void Quit() => EngineHost.QuitRequested = true;

        public static SystemLanguage systemLanguage
        {
            get
            {
                var name = CultureInfo.CurrentCulture.EnglishName;
                int cut = name.IndexOf(" (", StringComparison.Ordinal);
                if (cut > 0) name = name.Substring(0, cut);
                if (name.StartsWith("Norwegian")) name = "Norwegian";
                // Cultures with no matching name give English here, while Unity has an Unknown
                // value, which this enum lacks.
                return Enum.TryParse(name, out SystemLanguage lang) ? lang : SystemLanguage.English;
            }
        }
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static Touch[] touches => EngineHost.touchLive ? new[] { EngineHost.touch } : new Touch[0];
        public static int touchCount => EngineHost.touchLive ? 1 : 0;
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.touchLive && EngineHost.touch.phase == TouchPhase.Began;
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class Debug
    {
        public static bool isDebugBuild => EngineHost.DebugBuild;
        public static void Log(object message) => EngineHost.Output?.Invoke("[Log] " + message);
        public static void LogWarning(object message) => EngineHost.Output?.Invoke("[Warning] " + message);
        public static void LogError(object message) => EngineHost.Output?.Invoke("[Error] " + message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }
}
