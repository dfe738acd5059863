// Stand-in for the web services the game calls: the MCI subscription service (Api_Zalvonex.Url), the seller
// API that cancels an MTN subscription, the Keniya session report (KeniyaAPI.Url), and any page asked for
// through the HTTP proxy variable (ConnectionTest.Check). One small HTTP/1.1 server on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn
{
    /// <summary>One request as the server saw it.</summary>
    public class Request
    {
        public string Path;     // path without the query
        public string Host;
        public Dictionary<string, string> Fields = new Dictionary<string, string>();
    }

    /// <summary>
    /// Paths: MCI service under /mci/ (check, verify, unsub; the bare /mci/ is the subscribe request),
    /// seller API under /seller/ (".../tokens/TOKEN:cancel"), Keniya report at /keniya. A proxy request
    /// for any other host gets a small HTML page.
    /// </summary>
    public static class WebServer
    {
        /// <summary>Test switch: when true, verify accepts any code and subscribes the number. Off: codes are refused.</summary>
        public static volatile bool AcceptCodes;

        public static int Port { get; private set; }
        public static bool IsRunning => listener != null;
        public static string BaseUrl => "http://127.0.0.1:" + Port + "/";
        public static string MciUrl => BaseUrl + "mci/";
        public static string KeniyaUrl => BaseUrl + "keniya";
        public static string SellerUrl => BaseUrl + "seller/";
        /// <summary>Value for UNITY_WEB_REWRITE that points the seller's fixed https address here.</summary>
        public static string SellerRewrite => "https://seller.jhoobin.com/=" + SellerUrl;

        static readonly object gate = new object();
        static readonly HashSet<string> subscribed = new HashSet<string>();
        static readonly List<Request> requests = new List<Request>();
        static readonly List<Request> keniyaReports = new List<Request>();
        static TcpListener listener;
        const int Keep = 100;

        public static bool IsSubscribed(string number) { lock (gate) return subscribed.Contains(number); }
        /// <summary>Every request handled, oldest first (the last 100).</summary>
        public static List<Request> Requests { get { lock (gate) return new List<Request>(requests); } }
        /// <summary>The Keniya reports received, oldest first (the last 100).</summary>
        public static List<Request> KeniyaReports { get { lock (gate) return new List<Request>(keniyaReports); } }

        /// <summary>Starts on 127.0.0.1 (port 0 = a free port) unless already running; returns the port.</summary>
        public static int Start(int port = 0)
        {
            lock (gate)
            {
                if (listener != null) return Port;
                var l = new TcpListener(IPAddress.Loopback, port);
                l.Start();
                listener = l;
                Port = ((IPEndPoint)l.LocalEndpoint).Port;
                new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "StandIn.WebServer" }.Start();
                return Port;
            }
        }

        public static void Stop()
        {
            TcpListener l;
            lock (gate) { l = listener; listener = null; }
            l?.Stop();
        }

        /// <summary>Forgets subscriptions and recorded requests and turns AcceptCodes off.</summary>
        public static void Reset()
        {
            lock (gate) { subscribed.Clear(); requests.Clear(); keniyaReports.Clear(); }
            AcceptCodes = false;
        }

        public static void Main(string[] args)
        {
            string p = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STANDIN_PORT");
            int port = Start(string.IsNullOrEmpty(p) ? 8099 : int.Parse(p));
            Console.WriteLine("Stand-in web server on " + BaseUrl);
            Console.WriteLine("  Api_Zalvonex.Url   = " + MciUrl);
            Console.WriteLine("  KeniyaAPI.Url      = " + KeniyaUrl);
            Console.WriteLine("  UNITY_WEB_REWRITE  = " + SellerRewrite);
            Console.WriteLine("  HTTP_PROXY         = " + BaseUrl.TrimEnd('/'));
            Console.WriteLine("Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        static void AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient c;
                try { c = l.AcceptTcpClient(); } catch { return; }
                Task.Run(() => Serve(c));
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    stream.ReadTimeout = 10000;
                    Request req = Read(stream);
                    if (req == null) return;
                    int status; string type; string body;
                    Handle(req, out status, out type, out body);
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    string head = "HTTP/1.1 " + status + " " + Reason(status) + "\r\nContent-Type: " + type +
                        "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] h = Encoding.ASCII.GetBytes(head);
                    stream.Write(h, 0, h.Length);
                    stream.Write(data, 0, data.Length);
                }
                catch (Exception) { }
            }
        }

        static string Reason(int status) => status switch { 200 => "OK", 400 => "Bad Request", 404 => "Not Found", _ => "Error" };

        static Request Read(Stream s)
        {
            // Headers up to the blank line, read byte by byte (requests are small).
            var head = new MemoryStream();
            int b, n = 0;
            while ((b = s.ReadByte()) >= 0)
            {
                head.WriteByte((byte)b);
                n = (b == '\n' || b == '\r') ? n + 1 : 0;
                if (n == 4) break;
                if (head.Length > 65536) return null;
            }
            string[] lines = Encoding.UTF8.GetString(head.ToArray()).Split("\r\n");
            string[] first = lines[0].Split(' ');
            if (first.Length < 3) return null;
            var req = new Request();
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int c = lines[i].IndexOf(':');
                if (c > 0) headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
            }
            string target = first[1];   // absolute form when sent through a proxy
            headers.TryGetValue("Host", out req.Host);
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var u = new Uri(target);
                req.Host = u.Authority;
                target = u.PathAndQuery;
            }
            int q = target.IndexOf('?');
            req.Path = Uri.UnescapeDataString(q < 0 ? target : target.Substring(0, q));

            int len = 0;
            if (headers.TryGetValue("Content-Length", out string cl)) int.TryParse(cl, out len);
            var body = new byte[len];
            for (int got = 0; got < len;)
            {
                int r = s.Read(body, got, len - got);
                if (r <= 0) break;
                got += r;
            }
            // WWWForm sends url-encoded fields (also when a caller labels the body application/json).
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int e = pair.IndexOf('=');
                string k = WebUtility.UrlDecode(e < 0 ? pair : pair.Substring(0, e));
                req.Fields[k] = e < 0 ? "" : WebUtility.UrlDecode(pair.Substring(e + 1));
            }
            return req;
        }

        static bool IsLocal(string host)
        {
            return string.IsNullOrEmpty(host) || host.Split(':')[0] == "127.0.0.1";
        }

        static string Json(int result, string error) => JsonSerializer.Serialize(new { result, error });

        static void Handle(Request req, out int status, out string type, out string body)
        {
            lock (gate)
            {
                requests.Add(req);
                if (requests.Count > Keep) requests.RemoveAt(0);
            }
            type = "application/json; charset=utf-8";
            status = 200;

            // A page asked for through the proxy (ConnectionTest): any outside host answers.
            if (!IsLocal(req.Host))
            {
                type = "text/html; charset=utf-8";
                body = "<!doctype html><html><head><title>Stand-in</title></head><body>Stand-in page for " + WebUtility.HtmlEncode(req.Host) + "</body></html>";
                return;
            }

            string path = req.Path.TrimEnd('/');
            if (path == "/mci" || path.StartsWith("/mci/"))
            {
                req.Fields.TryGetValue("phone_number", out string number);
                string op = path.Length > 4 ? path.Substring(5) : "";
                if (string.IsNullOrEmpty(number)) { status = 400; body = Json(0, "phone_number is missing"); return; }
                lock (gate)
                {
                    switch (op)
                    {
                        case "check":
                            body = Json(subscribed.Contains(number) ? 1 : 0, "");
                            return;
                        case "":   // subscribe request: a code is sent to the number
                            body = Json(1, "");
                            return;
                        case "verify":
                            if (!AcceptCodes) { status = 400; body = Json(0, "Invalid code"); return; }
                            subscribed.Add(number);
                            body = Json(1, "");
                            return;
                        case "unsub":
                            if (!subscribed.Remove(number)) { status = 400; body = Json(0, "Number is not subscribed"); return; }
                            body = Json(1, "");
                            return;
                    }
                }
            }
            else if (path.StartsWith("/seller/") && path.EndsWith(":cancel"))
            {
                body = "{}";
                return;
            }
            else if (path == "/keniya")
            {
                lock (gate)
                {
                    keniyaReports.Add(req);
                    if (keniyaReports.Count > Keep) keniyaReports.RemoveAt(0);
                }
                body = Json(1, "");
                return;
            }
            status = 404;
            body = Json(0, "Not found");
        }
    }
}
