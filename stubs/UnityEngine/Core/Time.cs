// Stand-in for Unity's Time (UnityEngine.CoreModule): simulated clock advanced by EngineLoop.Frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeNow, unscaledNow, realtimeNow, fixedNow;
        internal static float frameDelta, frameUnscaledDelta;
        internal static bool inFixedStep;
        static float scale = 1f;
        static float fixedStep = 0.02f;

        public static float deltaTime { get { return inFixedStep ? fixedStep : frameDelta; } }
        public static float unscaledDeltaTime { get { return inFixedStep ? fixedStep : frameUnscaledDelta; } }
        public static float time { get { return (float)(inFixedStep ? fixedNow : timeNow); } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        /// <summary>
        /// This reads a stored clock value rather than the wall-clock time since start-up that
        /// Unity reports, so it moves only when that value is advanced.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)realtimeNow; } }
        public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value > 0.0001f ? value : 0.0001f; } }
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }
        internal static double levelLoadTime;

        internal static void Reset()
        {
            timeNow = unscaledNow = realtimeNow = fixedNow = levelLoadTime = 0;
            frameDelta = frameUnscaledDelta = 0f;
            inFixedStep = false;
            scale = 1f;
            fixedStep = 0.02f;
            frameCount = 0;
        }
    }
}
