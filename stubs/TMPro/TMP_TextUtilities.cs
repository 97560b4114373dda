// Stand-in for TextMesh Pro's TMPro.TMP_TextUtilities: with no glyph layout, no point lies over a link.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>Always -1 (no link under the position): the stand-in lays out no characters.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return -1;
        }
    }
}
