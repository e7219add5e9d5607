// Stand-in for Unity's Screen: size and dpi set by the host (Engine.SetScreen), autorotation flags kept.
namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real display, but here width, height and dpi start at these fixed
        /// values and change only when the host sets them.
        /// </summary>
        internal const int DefaultWidth = 1536;
        internal const int DefaultHeight = 2048;
        internal const float DefaultDpi = 264f;

        public static int width { get; internal set; } = DefaultWidth;
        public static int height { get; internal set; } = DefaultHeight;
        public static float dpi { get; internal set; } = DefaultDpi;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }

        internal static void Set(int w, int h, float d)
        {
            width = w;
            height = h;
            dpi = d;
        }

        internal static void Reset()
        {
            Set(DefaultWidth, DefaultHeight, DefaultDpi);
            autorotateToPortrait = true;
            autorotateToPortraitUpsideDown = true;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
            orientation = ScreenOrientation.Portrait;
            sleepTimeout = 0;
        }
    }
}
