// Stand-in for the Unity engine: UnityEngine.Time (advanced by EngineLoop.Step).
namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        // Summed in double so long runs keep whole-frame timings exact enough.
        static double s_Time;
        static double s_UnscaledTime;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        /// <summary>
        /// Here this is the summed step time from Advance, not real wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * s_TimeScale;
            s_Time += deltaTime;
            s_UnscaledTime += dt;
        }
    }
}
