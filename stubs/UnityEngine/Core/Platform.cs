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
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
        public static string version => "1.0";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => EngineHost.Reachability;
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
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323
    }

    public static class Input
    {
        public static Touch[] touches => EngineHost.touchLive ? new[] { EngineHost.touch } : new Touch[0];
        public static int touchCount => EngineHost.touchLive ? 1 : 0;
        public static Vector3 mousePosition => EngineHost.touch.position;
        public static bool GetMouseButtonDown(int button) => button == 0 && EngineHost.touchLive && EngineHost.touch.phase == TouchPhase.Began;
        public static bool GetMouseButton(int button) => button == 0 && EngineHost.touchLive && EngineHost.touch.phase != TouchPhase.Ended;
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class Debug
    {
        public static bool isDebugBuild => EngineHost.DebugBuild;
        public static void Log(object message) => EngineHost.Output?.Invoke("[Log] " + message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => EngineHost.Output?.Invoke("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => EngineHost.Output?.Invoke("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => EngineHost.LogException(exception);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
        public static void Break() { }
    }
}
