// Cloud service stand-in (not the real service): HttpListener on 127.0.0.1 serving the evredor_yy operations,
// static down/ and update files and OSS-style uploads for the add-in and ForOfficeDoc, from its data folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudServer
{
    // One request: path, query, form body, cookie and the signed-in user.
    public class Req
    {
        public HttpListenerContext Ctx;
        public string Path;
        public NameValueCollection Query, Form = new NameValueCollection();
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Cookie = new Dictionary<string, string>();
        public JObject User;
        public string this[string key] { get { return (Query[key] ?? Form[key] ?? "").Trim(); } }
        public string Host { get { return Ctx.Request.Url.Authority; } }
        public string Text { get { return Encoding.UTF8.GetString(Body); } }
    }

    public static partial class Api
    {
        public static Store S;
        static readonly Dictionary<string, Func<Req, object>> Routes = new Dictionary<string, Func<Req, object>>(StringComparer.OrdinalIgnoreCase);

        public static void Main(string[] args)
        {
            int port = 18080;
            string data = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }
            S = new Store(System.IO.Path.GetFullPath(data));
            AddAccount(Routes); AddCatalog(Routes); AddLists(Routes); AddUpload(Routes);
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int inner = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + inner + "/");
            listener.Start();
            var front = new System.Net.Sockets.TcpListener(IPAddress.Loopback, port);
            front.Start();
            new Thread(() => { while (true) { var c = front.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Relay(c, inner)); } }) { IsBackground = true }.Start();
            Console.WriteLine("cloud service stand-in on http://127.0.0.1:" + port + "/ data " + S.Dir);
            while (true)
            {
                var ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        // Mono's HttpListener answers 411 to a POST without Content-Length, which Mono's HttpWebRequest sends
        // for a POST with no body; this front relay adds "Content-Length: 0" to such requests.
        static void Relay(System.Net.Sockets.TcpClient client, int inner)
        {
            using (client)
            using (var server = new System.Net.Sockets.TcpClient("127.0.0.1", inner))
            {
                Stream a = client.GetStream(), b = server.GetStream();
                new Thread(() => { try { b.CopyTo(a); } catch { } try { client.Close(); } catch { } }) { IsBackground = true }.Start();
                try
                {
                    while (true)
                    {
                        var head = new List<byte>();
                        int c;
                        while ((c = a.ReadByte()) >= 0 && !(head.Count >= 3 && c == '\n' && head[head.Count - 1] == '\r' && head[head.Count - 3] == '\r')) head.Add((byte)c);
                        if (c < 0) return;
                        head.Add((byte)c);
                        string text = Encoding.ASCII.GetString(head.ToArray());
                        var len = System.Text.RegularExpressions.Regex.Match(text, @"\r\ncontent-length:\s*(\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                        bool chunked = text.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0;
                        if (!len.Success && !chunked) text = text.Substring(0, text.Length - 2) + "Content-Length: 0\r\n\r\n";
                        byte[] h = Encoding.ASCII.GetBytes(text);
                        b.Write(h, 0, h.Length);
                        if (chunked) { a.CopyTo(b); return; }
                        long n = len.Success ? long.Parse(len.Groups[1].Value) : 0;
                        var buf = new byte[81920];
                        while (n > 0 && (c = a.Read(buf, 0, (int)Math.Min(buf.Length, n))) > 0) { b.Write(buf, 0, c); n -= c; }
                    }
                }
                catch { }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            var q = new Req { Ctx = ctx };
            try
            {
                Read(q);
                object result = Dispatch(q);
                if (result is JToken) Send(q, 200, JsonConvert.SerializeObject(result), "application/json;charset=UTF-8");
                else if (result is string) Send(q, 200, (string)result, "text/plain;charset=UTF-8");
            }
            catch (Exception e)
            {
                Console.WriteLine(q.Path + ": " + e);
                try { Send(q, 500, new JObject { ["success"] = false, ["info"] = e.Message }.ToString(Formatting.None), "application/json"); } catch { }
            }
            try { ctx.Response.Close(); } catch { }
        }

        static void Read(Req q)
        {
            var rq = q.Ctx.Request;
            q.Path = Uri.UnescapeDataString(rq.Url.AbsolutePath).Trim('/');
            q.Query = HttpUtility.ParseQueryString(rq.Url.Query, Encoding.UTF8);
            var ms = new MemoryStream();
            Stream input = rq.InputStream;
            if ((rq.Headers["Content-Encoding"] ?? "").ToLower().Contains("gzip")) input = new GZipStream(input, CompressionMode.Decompress);
            if (rq.HasEntityBody) input.CopyTo(ms);
            q.Body = ms.ToArray();
            string ct = (rq.ContentType ?? "").ToLower();
            if (rq.HttpMethod == "POST" && !ct.StartsWith("multipart") && !ct.StartsWith("text/html"))
                q.Form = HttpUtility.ParseQueryString(q.Text, Encoding.UTF8);
            foreach (string part in (rq.Headers["Cookie"] ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0) q.Cookie[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
            }
        }

        static object Dispatch(Req q)
        {
            string p = q.Path, m = q.Ctx.Request.HttpMethod;
            if (p.Equals("jxpt/productonline/getServerRegInfo", StringComparison.OrdinalIgnoreCase))
                return new JObject { ["is_success"] = "0", ["message"] = "This stand-in service grants no licence.", ["version"] = "" };
            foreach (var prefix in new[] { "evredor_yy/html/", "html/" })
                if (p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) { p = p.Substring(prefix.Length); break; }
            if (m == "PUT" || (m == "POST" && (q.Query["uploadId"] != null || q.Ctx.Request.Url.Query.TrimStart('?') == "uploads")))
                return OssObject(q, p);
            if (p.StartsWith("evredor_yy/", StringComparison.OrdinalIgnoreCase))
            {
                Func<Req, object> h;
                string op = p.Substring("evredor_yy/".Length);
                if (!Routes.TryGetValue(op, out h)) { Send(q, 404, "no such operation: " + op, "text/plain"); return null; }
                if (!op.Equals("login/doLogin", StringComparison.OrdinalIgnoreCase) && (q.User = S.UserByCookie(q.Cookie)) == null)
                {
                    Send(q, 401, "{\"success\":false,\"info\":\"not signed in\"}", "application/json;charset=UTF-8");
                    return null;
                }
                lock (S) return h(q); // one operation at a time: the lists are plain JSON arrays
            }
            if (p.StartsWith("icomet/", StringComparison.OrdinalIgnoreCase)) return Comet(q, p);
            if (p.StartsWith("thumb/", StringComparison.OrdinalIgnoreCase))
            {
                // avatar thumbnails: thumb/Material/xx/ID@85w_85h_100Q_1x.ext -> down/Material/xx/ID.ext
                int at = p.IndexOf('@'), dot = p.LastIndexOf('.');
                p = "down/" + p.Substring(6, at > 0 ? at - 6 : dot - 6) + p.Substring(dot);
            }
            int mark = p.IndexOf('@'); // image-processing suffix: down/Material/xx/ID.png@85w_85h_100Q_1x.png
            if (p.StartsWith("down/") && mark > 0) p = p.Substring(0, mark) + (System.IO.Path.HasExtension(p.Substring(0, mark)) ? "" : p.Substring(p.LastIndexOf('.')));
            string file = S.FindFile(p);
            if (file == null || !(p.StartsWith("down/") || p.StartsWith("renbeto/"))) { Send(q, 404, "not found: " + p, "text/plain"); return null; }
            SendFile(q, file);
            return null;
        }

        public static void Send(Req q, int status, string text, string type)
        {
            var r = q.Ctx.Response;
            byte[] b = Encoding.UTF8.GetBytes(text);
            r.StatusCode = status;
            r.ContentType = type;
            r.ContentLength64 = b.Length;
            r.OutputStream.Write(b, 0, b.Length);
        }

        // Static file with single-range support (ForOfficeDoc's Downloader asks for byte ranges).
        static void SendFile(Req q, string file)
        {
            var r = q.Ctx.Response;
            using (var fs = File.OpenRead(file))
            {
                long len = fs.Length, from = 0, to = len - 1;
                string range = q.Ctx.Request.Headers["Range"];
                r.ContentType = "application/octet-stream";
                r.AddHeader("Accept-Ranges", "bytes");
                if (range != null && range.StartsWith("bytes="))
                {
                    string[] se = range.Substring(6).Split('-');
                    if (se[0] != "") from = long.Parse(se[0]);
                    else if (se[1] != "") from = Math.Max(0, len - long.Parse(se[1]));
                    if (se[0] != "" && se[1] != "") to = Math.Min(to, long.Parse(se[1]));
                    if (from >= len) { r.StatusCode = 416; r.AddHeader("Content-Range", "bytes */" + len); return; }
                    r.StatusCode = 206;
                    r.AddHeader("Content-Range", "bytes " + from + "-" + to + "/" + len);
                }
                r.ContentLength64 = to - from + 1;
                if (q.Ctx.Request.HttpMethod == "HEAD") return;
                fs.Position = from;
                byte[] buf = new byte[65536];
                long left = to - from + 1;
                int n;
                while (left > 0 && (n = fs.Read(buf, 0, (int)Math.Min(buf.Length, left))) > 0) { r.OutputStream.Write(buf, 0, n); left -= n; }
            }
        }

        // ---- helpers shared by the handlers ----
        public static JObject Ok(JObject o = null) { var r = new JObject { ["success"] = true }; if (o != null) r.Merge(o); return r; }
        public static JObject Fail(string info) { return new JObject { ["success"] = false, ["info"] = info }; }
        public static string B64(string s) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(s)); }

        // Base64 text as the client sends it ('+' may arrive as a space); plain text when it is not UTF-8 base64.
        public static string UnB64(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            try
            {
                string t = s.Replace(' ', '+');
                string d = new UTF8Encoding(false, true).GetString(Convert.FromBase64String(t));
                if (d.Any(c => char.IsControl(c) && c != '\n' && c != '\r' && c != '\t')) return s;
                return d;
            }
            catch { return s; }
        }

        public static bool Given(string v) { return !string.IsNullOrEmpty(v) && v != "0" && v != "-1" && v != "undefined" && v != "null"; }
    }
}
