// Stand-in for Unity's UnityEngine.Time: game time, advanced only by EngineLoop.Frame (1/60 s per frame), never by the clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;

        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_fixedTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static bool s_inFixedStep;

        /// <summary>Scaled seconds of the frame; inside FixedUpdate the fixed step, as in Unity.</summary>
        public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; internal set; }

        /// <summary>Unscaled seconds since the start, counted in frames (deterministic).</summary>
        public static float realtimeSinceStartup => (float)s_unscaledTime;

        /// <summary>Scaled seconds since the start of the frame loop; inside FixedUpdate the time of the fixed step.</summary>
        public static float time => (float)Now;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledDeltaTime => s_unscaledDeltaTime;

        public static float unscaledTime => (float)s_unscaledTime;

        internal static double Now => s_inFixedStep ? s_fixedTime : s_time;

        /// <summary>Advances the clocks by one frame.</summary>
        internal static void BeginFrame()
        {
            frameCount++;
            s_unscaledDeltaTime = FrameSeconds;
            s_unscaledTime += FrameSeconds;
            s_deltaTime = FrameSeconds * timeScale;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_fixedTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_inFixedStep = false;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
