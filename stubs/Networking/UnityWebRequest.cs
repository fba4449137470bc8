// Stand-in of the engine's web request (UnityEngine.Networking): a real HTTP GET through HttpClient, completed on the frame loop.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string url) => new UnityWebRequest(url);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        downloadHandler.text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                }
                catch (Exception e) { error = e.InnerException?.Message ?? e.Message; }
                op.SetDone();
            });
            return op;
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity's frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
