// Stand-in for the Unity engine: the clock (scaled game time advanced by the frame loop).
namespace UnityEngine
{
    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
        static float s_DeltaTime, s_UnscaledDeltaTime, s_FrameDelta;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float deltaTime => Engine.InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// Unity smooths this over recent frames; here it is just the latest scaled delta.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        /// <summary>
        /// Unity resets this when a scene loads; here it is the same as time.
        /// </summary>
        public static float timeSinceLevelLoad => time;

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * timeScale;
            time += s_DeltaTime;
            unscaledTime += dt;
        }
        internal static void BeginFixed() { fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { }
        internal static void Reset() { time = unscaledTime = fixedTime = 0; timeScale = 1; frameCount = 0; }
    }
}
