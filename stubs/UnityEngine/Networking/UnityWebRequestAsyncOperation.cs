// Stand-in for Unity's UnityEngine.Networking.UnityWebRequestAsyncOperation: the yieldable of SendWebRequest, already done.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
            isDone = true;
        }

        public UnityWebRequest webRequest { get; private set; }
    }
}
