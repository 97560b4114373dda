// Stand-in for TextMesh Pro's TMPro.TMP_Text: the base of the text widgets; keeps text, font and rich-text flag, lays out nothing.
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        private static readonly Regex LinkTag = new Regex("<link=\"?([^\">]*)\"?>");

        public virtual string text { get; set; } = string.Empty;

        public bool richText { get; set; } = true;

        public TMP_FontAsset font { get; set; }

        /// <summary>The text's links (its &lt;link="id"&gt; tags, in order); no character or line geometry.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                MatchCollection matches = LinkTag.Matches(text ?? string.Empty);
                TMP_TextInfo info = new TMP_TextInfo();
                info.linkInfo = new TMP_LinkInfo[matches.Count];
                for (int i = 0; i < matches.Count; i++)
                {
                    info.linkInfo[i] = new TMP_LinkInfo(matches[i].Groups[1].Value);
                }
                return info;
            }
        }
    }
}
