// Stand-in for Unity's UnityEngine.QualitySettings: the quality levels (Unity's default names) and the one chosen, kept
// in the PlayerPrefs as a standalone player keeps it.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private const int DefaultLevel = 5;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

        public static int GetQualityLevel()
        {
            return PlayerPrefs.GetInt("QualityLevel", DefaultLevel);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            PlayerPrefs.SetInt("QualityLevel", System.Math.Clamp(index, 0, names.Length - 1));
        }
    }
}
