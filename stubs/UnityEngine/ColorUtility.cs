// Stand-in for Unity's UnityEngine.ColorUtility: colour to HTML hex text.
namespace UnityEngine
{
    public static class ColorUtility
    {
        /// <summary>"RRGGBBAA" in upper-case hex, each channel clamped to [0, 1] and rounded to a byte.</summary>
        public static string ToHtmlStringRGBA(Color color) =>
            $"{ToByte(color.r):X2}{ToByte(color.g):X2}{ToByte(color.b):X2}{ToByte(color.a):X2}";

        static byte ToByte(float channel) => (byte)Mathf.Round(Mathf.Clamp01(channel) * 255f);
    }
}
