// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient, done synchronously inside SendWebRequest so runs repeat exactly.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly string _url;
        private readonly WWWForm _form;

        private UnityWebRequest(string url, WWWForm form)
        {
            _url = url;
            _form = form;
        }

        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler(string.Empty);

        public long responseCode { get; private set; }

        /// <summary>The request could not reach the server (or got no answer).</summary>
        public bool isNetworkError { get; private set; }

        /// <summary>The server answered with a status of 400 or more.</summary>
        public bool isHttpError { get; private set; }

        /// <summary>What went wrong, or null.</summary>
        public string error { get; private set; }

        /// <summary>A POST of the form's fields as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        /// <summary>Sends the request and waits for the answer; the operation returned is already done.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Uri uri;
            if (!Uri.TryCreate(_url, UriKind.Absolute, out uri))
            {
                isNetworkError = true;
                error = "Malformed URL";
                return new UnityWebRequestAsyncOperation(this);
            }
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri);
                request.Content = new FormUrlEncodedContent(_form.fields);
                using (HttpResponseMessage response = Client.Send(request))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler = new DownloadHandler(response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
                    if (responseCode >= 400)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host: " + e.Message;
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                isNetworkError = true;
                error = "Request timeout";
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>Nothing native is held here: each answer is read whole inside SendWebRequest.</summary>
        public void Dispose()
        {
        }
    }
}
