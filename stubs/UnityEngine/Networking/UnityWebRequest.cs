// Stand-in for the Unity engine (web): UnityWebRequest, DownloadHandler and UnityWebRequestAsyncOperation, doing real
// HTTP through System.Net.Http (which honours HTTP_PROXY). SendWebRequest runs the request at once (10 s timeout)
// and returns an operation that is already done. UNITY_WEB_REWRITE ("prefix=replacement;...") points fixed
// addresses at a stand-in server.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";

        /// <summary>Rewrites of request URLs: "prefix=replacement" pairs separated by ';' (from UNITY_WEB_REWRITE).</summary>
        public static string Rewrite { get; set; } = Environment.GetEnvironmentVariable("UNITY_WEB_REWRITE");

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        byte[] body;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        /// <summary>
        /// Every request starts with a DownloadHandler here, including one made with the
        /// constructor; in Unity only Get and Post attach one, and new UnityWebRequest(url, method)
        /// has no download handler.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET);

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST) { body = formData.data };
            foreach (var h in formData.headers) r.requestHeaders[h.Key] = h.Value;
            return r;
        }

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        static string Rewritten(string u)
        {
            if (string.IsNullOrEmpty(Rewrite)) return u;
            foreach (string pair in Rewrite.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                int e = pair.IndexOf('=');
                if (e > 0 && u.StartsWith(pair.Substring(0, e), StringComparison.OrdinalIgnoreCase))
                    return pair.Substring(e + 1) + u.Substring(e);
            }
            return u;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Each call sends the request again; Unity throws InvalidOperationException when
            // SendWebRequest is called a second time on one request.
            try
            {
                using var msg = new HttpRequestMessage(new HttpMethod(method), Rewritten(url));
                if (body != null) msg.Content = new ByteArrayContent(body);
                foreach (var h in requestHeaders)
                {
                    if (msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                    msg.Content ??= new ByteArrayContent(new byte[0]);
                    msg.Content.Headers.Remove(h.Key);
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                using var resp = client.Send(msg);
                responseCode = (long)resp.StatusCode;
                using (var s = resp.Content.ReadAsStream())
                using (var m = new System.IO.MemoryStream())
                {
                    s.CopyTo(m);
                    downloadHandler.data = m.ToArray();
                }
                if (responseCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
            isDone = true;
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>
        /// Dispose does nothing in this stub; Unity's releases the request's native resources and
        /// its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
