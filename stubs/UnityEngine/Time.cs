// Stand-in for the Unity engine's Time: a simulated clock that steps a fixed amount each frame.
namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Unlike Unity, which smooths over recent frames, this is just deltaTime; Advance also
        /// never caps a step at maximumDeltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        public static int frameCount { get; private set; }
        public static float maximumDeltaTime { get; set; }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value < 0f ? 0f : value; }
        }

        static float _levelLoadTime;

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = _levelLoadTime = 0f;
            fixedDeltaTime = 0.02f;
            maximumDeltaTime = 0.3333333f;
            frameCount = 0;
            _timeScale = 1f;
        }

        static Time() { Reset(); }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * _timeScale;
            time += deltaTime;
        }

        internal static void FixedStep() { fixedTime += fixedDeltaTime; }

        internal static void LevelLoaded() { _levelLoadTime = time; }
    }
}
