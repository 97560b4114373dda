// Stand-in for TextMesh Pro's TMPro.TMP_TextInfo and TMP_LinkInfo: the links found in a text.
namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public struct TMP_LinkInfo
    {
        private readonly string _linkId;

        internal TMP_LinkInfo(string linkId)
        {
            _linkId = linkId;
        }

        public string GetLinkID()
        {
            return _linkId;
        }
    }
}
