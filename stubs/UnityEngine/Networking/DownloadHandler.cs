// Stand-in for Unity's UnityEngine.Networking.DownloadHandler: the body of a web request's answer.
namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal DownloadHandler(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
