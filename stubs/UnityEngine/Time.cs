// Stand-in for UnityEngine.Time (engine not available here): simulated time advanced by the host's frames, no wall clock.
namespace UnityEngine
{
    public static class Time
    {
        private static double timeValue;
        private static double unscaledTimeValue;
        private static double fixedTimeValue;
        private static double fixedAccumulator;
        private static float deltaTimeValue;
        private static float unscaledDeltaTimeValue;
        private static float timeScaleValue = 1f;
        private const float fixedDeltaTimeValue = 0.02f;
        private static int frameCountValue;
        private static bool inFixedStep;

        // Inside FixedUpdate, time and deltaTime answer the fixed step's values, as in Unity.
        public static float time
        {
            get { return (float)timeAsDouble; }
        }

        public static double timeAsDouble
        {
            get { return inFixedStep ? fixedTimeValue : timeValue; }
        }

        public static float deltaTime
        {
            get { return inFixedStep ? fixedDeltaTimeValue : deltaTimeValue; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledDeltaTimeValue; }
        }

        /// <summary>
        /// Constant 0.02 with no setter; Unity lets scripts change Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime
        {
            get { return fixedDeltaTimeValue; }
        }

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        // Simulated: the unscaled time of all frames run so far.
        public static float realtimeSinceStartup
        {
            get { return (float)unscaledTimeValue; }
        }

        internal static double realtimeAsDouble
        {
            get { return unscaledTimeValue; }
        }

        public static int frameCount
        {
            get { return frameCountValue; }
        }

        internal static void Reset()
        {
            timeValue = 0;
            unscaledTimeValue = 0;
            fixedTimeValue = 0;
            fixedAccumulator = 0;
            deltaTimeValue = 0f;
            unscaledDeltaTimeValue = 0f;
            timeScaleValue = 1f;
            frameCountValue = 0;
            inFixedStep = false;
        }

        internal static void BeginFrame(float dt)
        {
            if (dt < 0f)
            {
                dt = 0f;
            }
            frameCountValue++;
            unscaledDeltaTimeValue = dt;
            unscaledTimeValue += dt;
            // Neither deltaTime nor the fixed-step catch-up is capped: a 1 s frame leaves 1.0 in
            // the accumulator and NextFixedStep then succeeds 50 times, whereas Unity limits both
            // with maximumDeltaTime.
            deltaTimeValue = dt * timeScaleValue;
            timeValue += deltaTimeValue;
            fixedAccumulator += deltaTimeValue;
        }

        // Starts the next fixed step if enough scaled time has gathered.
        internal static bool NextFixedStep()
        {
            if (fixedAccumulator < fixedDeltaTimeValue - 1e-6)
            {
                return false;
            }
            fixedAccumulator -= fixedDeltaTimeValue;
            fixedTimeValue += fixedDeltaTimeValue;
            inFixedStep = true;
            return true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }
    }
}
