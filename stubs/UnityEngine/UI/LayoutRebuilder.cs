// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder: there is no layout to rebuild.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
