// Stand-in for the Dialogue System's DisplaySettings: the subtitle speed that the teletype reads.
namespace PixelCrushers.DialogueSystem
{
    public class DisplaySettings
    {
        public SubtitleSettings subtitleSettings = new SubtitleSettings();
    }

    public class SubtitleSettings
    {
        /// <summary>Typing speed of subtitles.</summary>
        public float subtitleCharsPerSecond = 30f;
    }
}
