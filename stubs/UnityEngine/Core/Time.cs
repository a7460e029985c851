// Stand-in for the engine's Time (UnityEngine): advanced by the host one frame per Step.
namespace UnityEngine
{
    public static class Time
    {
        internal static float scaledTime, unscaled, fixedT, scale = 1f;
        internal static int frames;
        internal static bool inFixed;

        public static float time => inFixed ? fixedT : scaledTime;
        /// <summary>
        /// Frame time times scale with no cap here, while the engine also limits deltaTime to
        /// Time.maximumDeltaTime.
        /// </summary>
        public static float deltaTime => inFixed ? fixedDeltaTime : EngineHost.FrameTime * scale;
        public static float unscaledTime => unscaled;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static int frameCount => frames;

        internal static void Reset()
        {
            scaledTime = unscaled = fixedT = 0; scale = 1f; frames = 0; inFixed = false; fixedDeltaTime = 0.02f;
        }
    }
}
