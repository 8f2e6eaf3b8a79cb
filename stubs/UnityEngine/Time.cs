// Stand-in for UnityEngine.Time: fixed 1/60 s frames advanced by Engine.Step; timeScale scales game time and fixed steps.
namespace UnityEngine
{
    public static class Time
    {
        internal const float frameSeconds = 1f / 60f;
        internal static double timeD, realtime, fixedAccumulator;
        internal static bool inFixedStep;
        static float scale = 1f;

        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        /// <summary>
        /// Every frame here lasts exactly 1/60 s whatever real time passes, where Unity measures
        /// each frame's duration.
        /// </summary>
        public static float unscaledDeltaTime => frameSeconds;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameSeconds * scale;
        public static float fixedDeltaTime { get; set; } = frameSeconds;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float time => (float)timeD;
        public static float unscaledTime => (float)realtime;

        internal static void Advance()
        {
            timeD += frameSeconds * scale;
            realtime += frameSeconds;
            fixedAccumulator += frameSeconds * scale;
        }
        internal static bool TakeFixedStep()
        {
            if (fixedAccumulator < fixedDeltaTime - 1e-6) return false;
            fixedAccumulator -= fixedDeltaTime;
            return true;
        }
        internal static void Reset() { timeD = realtime = fixedAccumulator = 0; scale = 1f; fixedDeltaTime = frameSeconds; inFixedStep = false; }
    }
}
