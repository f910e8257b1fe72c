// GoujianwuServer (stand-in for the content server, see README.md): the HTTP side. HttpListener bound to
// 127.0.0.1, a route table (method + path pattern -> handler), the request context handlers read their
// parameters from, and the reply envelope the client reads (GoujianwuResponse: code, data, message, nonce).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GoujianwuServer
{
    /// <summary>Error codes of Services/Common/Constants.cs, sent in the reply's code field.</summary>
    internal static class Codes
    {
        internal const string Success = "success";
        internal const string SystemError = "system.error";
        internal const string AuthenticationFailed = "authentication.failed";
        internal const string InvalidDesktopVersion = "desktop.exception";
        internal const string RfaVersionNotFound = "rfa.version.absent";
        internal const string GetDownloadUrlFailed = "get.download.url.excption";
        internal const string InvalidArgument = "illegal.argument";
        internal const string RfaAlreadyExists = "rfa.already.exist";
        internal const string Md5NotFound = "md5.not.found";
    }

    /// <summary>A refused request: becomes an envelope with this code and message.</summary>
    internal class ApiError : Exception
    {
        internal ApiError(string code, string message) : base(message) { Code = code; }
        internal string Code { get; }
    }

    /// <summary>A reply sent as it is (files, static JSON), not in the envelope.</summary>
    internal class RawReply
    {
        internal int Status = 200;
        internal string ContentType = "application/octet-stream";
        internal byte[] Body;
        internal string FileName;
    }

    internal class Route
    {
        internal string Method;
        internal string[] Parts; // literal segments, "{}" for a captured segment, "*" (last) for the rest
        internal Func<Ctx, object> Handler;
    }

    /// <summary>Route table: the first route whose method and pattern match wins.</summary>
    internal class Router
    {
        private readonly List<Route> _routes = new List<Route>();

        internal void Add(string method, string pattern, Func<Ctx, object> handler)
        {
            _routes.Add(new Route { Method = method, Parts = Split(pattern), Handler = handler });
        }

        internal Route Match(string method, string path, List<string> args)
        {
            var parts = Split(path);
            foreach (var r in _routes.Where(r => r.Method == method))
            {
                args.Clear();
                var tail = r.Parts.Length > 0 && r.Parts[r.Parts.Length - 1] == "*";
                if (tail ? parts.Length < r.Parts.Length : parts.Length != r.Parts.Length) continue;
                var ok = true;
                for (var i = 0; i < r.Parts.Length && ok; i++)
                {
                    if (r.Parts[i] == "*") args.Add(string.Join("/", parts.Skip(i)));
                    else if (r.Parts[i] == "{}") args.Add(parts[i]);
                    else ok = string.Equals(r.Parts[i], parts[i], StringComparison.OrdinalIgnoreCase);
                }
                if (ok) return r;
            }
            return null;
        }

        private static string[] Split(string path) =>
            path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
    }

    /// <summary>
    /// One request. A parameter is looked up in the query string, then a form body, then a JSON body (its
    /// top level, then one level down), so it is found however the client's Tools.Rest places it.
    /// </summary>
    internal class Ctx
    {
        private JToken _body;
        private bool _bodyRead;
        private NameValueCollection _form;
        private byte[] _raw;
        private bool _userResolved;
        private Session _session;

        internal Ctx(HttpListenerRequest req, Db db, string baseUrl)
        {
            Req = req;
            Db = db;
            Base = baseUrl;
        }

        internal HttpListenerRequest Req { get; }
        internal Db Db { get; }
        internal string Base { get; }
        internal List<string> Args { get; } = new List<string>();
        internal int? Total { get; set; }

        internal byte[] Raw { get { ReadBody(); return _raw; } }
        internal JToken Body { get { ReadBody(); return _body; } }

        internal string Q(string name)
        {
            var v = Req.QueryString[name];
            if (v != null) return v;
            ReadBody();
            if (_form?[name] != null) return _form[name];
            var obj = _body as JObject;
            var t = Find(obj, name) ?? obj?.Properties().Select(p => Find(p.Value as JObject, name)).FirstOrDefault(x => x != null);
            return t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.Boolean ? ((bool)t ? "true" : "false") : t.ToString(Formatting.None).Trim('"');
        }

        internal string Q(params string[] names) => names.Select(n => Q(n)).FirstOrDefault(v => v != null);
        internal long? L(params string[] names) => long.TryParse(Q(names), out var v) ? v : (long?)null;
        internal bool? B(params string[] names) => bool.TryParse(Q(names), out var v) ? v : (bool?)null;
        internal string H(string name) => Req.Headers[name];

        /// <summary>A JSON array anywhere at the top of the body (a bare array or one wrapped in an object).</summary>
        internal JArray BodyArray => Body as JArray ?? (Body as JObject)?.Properties().Select(p => p.Value).OfType<JArray>().FirstOrDefault();

        internal long Arg(int i)
        {
            if (long.TryParse(Args[i], out var v)) return v;
            throw new ApiError(Codes.InvalidArgument, "not an id: " + Args[i]);
        }

        /// <summary>
        /// The session named by the Authorization header ("Bearer token", or a bare token or auth code);
        /// null when the header is absent, authentication.failed when it names nothing.
        /// </summary>
        internal Session Session
        {
            get
            {
                if (_userResolved) return _session;
                var h = (H("Authorization") ?? "").Trim();
                if (h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) h = h.Substring(7).Trim();
                _userResolved = true;
                if (h.Length == 0) return null;
                _session = Db.FindSession(h);
                if (_session == null)
                {
                    _userResolved = false;
                    throw new ApiError(Codes.AuthenticationFailed, "invalid token");
                }
                return _session;
            }
        }

        internal User UserOrNull => Session == null ? null : Db.Users.FirstOrDefault(u => u.Id == Session.UserId);
        internal User User => UserOrNull ?? throw new ApiError(Codes.AuthenticationFailed, "sign-in required");

        private static JToken Find(JObject obj, string name) => obj?.GetValue(name, StringComparison.OrdinalIgnoreCase);

        private void ReadBody()
        {
            if (_bodyRead) return;
            _bodyRead = true;
            using (var ms = new MemoryStream())
            {
                Req.InputStream.CopyTo(ms);
                _raw = ms.ToArray();
            }
            if ((Req.ContentType ?? "").StartsWith("multipart/", StringComparison.OrdinalIgnoreCase)) return;
            var text = Encoding.UTF8.GetString(_raw).Trim();
            if (text.StartsWith("{") || text.StartsWith("[") || text.StartsWith("\""))
            {
                try { _body = JToken.Parse(text); } catch (JsonException) { }
            }
            else if (text.Contains("="))
            {
                _form = new NameValueCollection();
                foreach (var pair in text.Split('&'))
                {
                    var kv = pair.Split(new[] { '=' }, 2);
                    _form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
            }
        }
    }

    /// <summary>Accepts requests one after the other's handler (one lock over the data) and logs each line.</summary>
    internal class Server
    {
        private readonly Db _db;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Router _router;

        internal Server(int port, Db db, Router router)
        {
            _db = db;
            _router = router;
            Base = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Base + "/");
        }

        internal string Base { get; }

        internal void Run()
        {
            _listener.Start();
            Console.WriteLine("GoujianwuServer listening on " + Base + "/ (data: " + _db.Folder + ")");
            while (_listener.IsListening)
            {
                var hc = _listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(hc));
            }
        }

        private void Handle(HttpListenerContext hc)
        {
            var req = hc.Request;
            var ctx = new Ctx(req, _db, Base);
            int status;
            string code;
            try
            {
                object result;
                ApiError error = null;
                var route = _router.Match(req.HttpMethod, req.Url.AbsolutePath, ctx.Args);
                if (route == null)
                {
                    result = null;
                    error = new ApiError(Codes.SystemError, "no such endpoint: " + req.HttpMethod + " " + req.Url.AbsolutePath);
                }
                else
                {
                    try
                    {
                        lock (_db)
                        {
                            result = route.Handler(ctx);
                            // Read while the lock is held: a lazy answer over the data (e.g. the records) is not
                            // enumerated while another request changes it.
                            if (result != null && !(result is RawReply)) result = JToken.FromObject(result);
                        }
                    }
                    catch (ApiError e)
                    {
                        result = null;
                        error = e;
                    }
                }
                if (result is RawReply raw)
                {
                    status = raw.Status;
                    code = "-";
                    hc.Response.StatusCode = raw.Status;
                    hc.Response.ContentType = raw.ContentType;
                    if (raw.FileName != null)
                        hc.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + Uri.EscapeDataString(raw.FileName) + "\"");
                    Send(hc, raw.Body ?? new byte[0]);
                }
                else
                {
                    status = route == null ? 404 : 200;
                    code = error?.Code ?? Codes.Success;
                    if (ctx.Total.HasValue) hc.Response.AddHeader("X-Pagination-Total-Count", ctx.Total.Value.ToString());
                    var envelope = new JObject
                    {
                        ["code"] = code,
                        ["data"] = (JToken)result ?? JValue.CreateNull(),
                        ["message"] = error?.Message ?? "",
                        ["nonce"] = Guid.NewGuid().ToString("N")
                    };
                    hc.Response.StatusCode = status;
                    hc.Response.ContentType = "application/json; charset=utf-8";
                    Send(hc, Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None)));
                }
            }
            catch (ObjectDisposedException)
            {
                status = 411; // Mono's HttpListener already refused a POST/DELETE without Content-Length
                code = "-";
            }
            catch (Exception e)
            {
                status = 500;
                code = Codes.SystemError;
                Console.WriteLine("  error: " + e);
                try
                {
                    hc.Response.StatusCode = 500;
                    Send(hc, Encoding.UTF8.GetBytes("{\"code\":\"system.error\",\"data\":null,\"message\":\"" + e.GetType().Name + "\",\"nonce\":\"\"}"));
                }
                catch (Exception) { }
            }
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {req.HttpMethod} {req.Url.PathAndQuery} -> {status} {code}");
        }

        private static void Send(HttpListenerContext hc, byte[] body)
        {
            hc.Response.ContentLength64 = body.Length;
            hc.Response.OutputStream.Write(body, 0, body.Length);
            hc.Response.OutputStream.Close();
        }
    }
}
