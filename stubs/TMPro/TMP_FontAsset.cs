// Stand-in for TextMesh Pro's TMPro.TMP_FontAsset: a blank font asset.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
