// Stand-in for Unity's UnityWebRequest: really sends the request over HTTP.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandlerRaw { internal readonly byte[] data; public UploadHandlerRaw(byte[] data) { this.data = data; } }
    public class DownloadHandlerBuffer
    {
        internal byte[] data = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly HttpRequestMessage message;
        string contentType;
        public int timeout;
        public UploadHandlerRaw uploadHandler;
        public DownloadHandlerBuffer downloadHandler;
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public UnityWebRequest(string url, string method) { message = new HttpRequestMessage(new HttpMethod(method), url); }
        public void SetRequestHeader(string name, string value)
        {
            if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
            else message.Headers.TryAddWithoutValidation(name, value);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            var client = new HttpClient();
            if (timeout > 0) client.Timeout = TimeSpan.FromSeconds(timeout);
            var task = Task.Run(async () =>
            {
                try
                {
                    var response = await client.SendAsync(message);
                    // A status code of 400 or above sets neither error nor isNetworkError here; in
                    // Unity such a response fills error and counts as a protocol error.
                    responseCode = (long)response.StatusCode;
                    if (downloadHandler != null) downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e) { isNetworkError = true; error = e.Message; }
            });
            return new UnityWebRequestAsyncOperation { check = () => task.IsCompleted };
        }

        public void Dispose() => message.Dispose();
    }
}
