// Stand-in for Unity's Time: a fixed 60 frames a second; scaled time follows timeScale, unscaled and real time do not.
namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;

        internal static double scaledNow;
        internal static double unscaledNow;
        internal static double levelLoadedAt;
        private static float delta = FrameSeconds;
        private static float scale = 1f;
        private static int frames;

        public static float time => (float)scaledNow;
        public static float deltaTime => delta;
        public static float unscaledDeltaTime => FrameSeconds;
        /// <summary>
        /// Moves only in BeginFrame, by exactly one frame, so it ignores the wall clock; Unity's
        /// reads the real clock on every call.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float timeSinceLevelLoad => (float)(scaledNow - levelLoadedAt);
        public static int frameCount => frames;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get => scale;
            set => scale = value < 0f ? 0f : value;
        }

        internal static void BeginFrame()
        {
            frames++;
            delta = scale * FrameSeconds;
            scaledNow += delta;
            unscaledNow += FrameSeconds;
        }

        internal static void Reset()
        {
            scaledNow = 0;
            unscaledNow = 0;
            levelLoadedAt = 0;
            scale = 1f;
            delta = FrameSeconds;
            frames = 0;
            fixedDeltaTime = 0.02f;
        }
    }
}
