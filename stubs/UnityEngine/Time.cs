// Stand-in for Unity's API: UnityEngine.Time. Fixed frames of 1/60 s: deltaTime follows timeScale, the unscaled
// values and realtimeSinceStartup do not (they count frame time, not the wall clock, so runs are repeatable).
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal static int s_FrameCount;
        internal static double s_Time;
        internal static double s_UnscaledTime;
        static float s_TimeScale = 1f;

        public static float deltaTime => FrameTime * s_TimeScale;
        public static float unscaledDeltaTime => FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)s_Time;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static int frameCount => s_FrameCount;
        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f) { Debug.LogError("Time.timeScale can't be negative"); return; }
                s_TimeScale = value;
            }
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_Time += FrameTime * (double)s_TimeScale;
            s_UnscaledTime += FrameTime;
        }

        internal static void Reset()
        {
            s_FrameCount = 0;
            s_Time = 0;
            s_UnscaledTime = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
