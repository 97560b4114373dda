// Stand-in for Unity's UnityEngine.Screen: the screen modes on offer and the one chosen, kept in the PlayerPrefs as a
// standalone player keeps them; nothing is drawn.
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

        public static Resolution currentResolution => new Resolution
        {
            width = PlayerPrefs.GetInt("ScreenWidth", s_resolutions[1].width),
            height = PlayerPrefs.GetInt("ScreenHeight", s_resolutions[1].height),
            refreshRate = PlayerPrefs.GetInt("ScreenRefreshRate", s_resolutions[1].refreshRate),
        };

        public static bool fullScreen
        {
            get { return PlayerPrefs.GetInt("ScreenFullScreen", 1) == 1; }
            set { PlayerPrefs.SetInt("ScreenFullScreen", value ? 1 : 0); }
        }

        /// <summary>The window's size in pixels: the current resolution.</summary>
        public static int width => currentResolution.width;

        public static int height => currentResolution.height;

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            PlayerPrefs.SetInt("ScreenWidth", width);
            PlayerPrefs.SetInt("ScreenHeight", height);
            PlayerPrefs.SetInt("ScreenRefreshRate", preferredRefreshRate);
            fullScreen = fullscreen;
        }
    }
}
