// Stand-in for Unity's UnityEngine.Screen: the screen modes on offer and the one chosen; nothing is drawn.
namespace UnityEngine
{
    public static class Screen
    {
        private static readonly Resolution[] s_resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static Resolution[] resolutions => (Resolution[])s_resolutions.Clone();

        public static Resolution currentResolution { get; private set; } = s_resolutions[1];

        public static bool fullScreen { get; set; } = true;

        /// <summary>The window's size in pixels: the current resolution.</summary>
        public static int width => currentResolution.width;

        public static int height => currentResolution.height;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            currentResolution = s_resolutions[1];
            fullScreen = true;
        }
    }
}
