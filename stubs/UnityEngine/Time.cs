// Stand-in for UnityEngine.Time (Unity engine): simulated time, advanced by EngineRunner frames.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_time;
        internal static float s_unscaledTime;
        internal static float s_fixedTime;
        internal static float s_smoothDeltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;

        public static float time { get { return s_inFixedStep ? s_fixedTime : s_time; } }
        public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledTime { get { return s_unscaledTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float smoothDeltaTime { get { return s_smoothDeltaTime; } }
        /// <summary>
        /// fixedDeltaTime and timeScale are read-only here, fixed at 0.02 and 1; in Unity both can
        /// be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; } = 1f;
        public static int frameCount { get { return s_frameCount; } }
    }
}
