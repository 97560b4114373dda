// Stand-in for Unity's UnityEngine.QualitySettings: the quality levels (Unity's default names) and the one chosen.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private const int DefaultLevel = 5;
        private static int s_level = DefaultLevel;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel()
        {
            return s_level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_level = System.Math.Clamp(index, 0, names.Length - 1);
        }

        internal static void Reset()
        {
            s_level = DefaultLevel;
        }
    }
}
