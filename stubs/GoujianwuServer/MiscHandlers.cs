// GoujianwuServer (stand-in for the content server, see README.md): feedback and analytics records, the
// upgrade check with its computed manifest and files, the cloud ribbon data, and the static host's files
// (/common/meta.json and the rest of Data/static).
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GoujianwuServer
{
    internal static class MiscHandlers
    {
        internal static void Register(Router r)
        {
            r.Add("POST", "/feedback", ContentFeedback);          // ContentFeedbackRequest
            r.Add("GET", "/feedback", Records);                   // not a client call: what was recorded
            r.Add("POST", "/behavior/data", Behavior);            // BehaviorRequestData (Reporter install/uninstall, upgrade)
            r.Add("POST", "/tracks", c => c.Db.Record("track", c, c.Body, UidUser(c, false)?.Id).Id);           // TrackRequestData
            r.Add("POST", "/analyzer/ui/event", c => c.Db.Record("uievent", c, c.Body, c.UserOrNull?.Id).Id); // UIEventRequestData
            r.Add("GET", "/plugins/latest", CheckUpgrade);        // LatestPluginRequestData (path chosen here)
            r.Add("GET", "/upgrade/{}/manifest.json", Manifest);
            r.Add("GET", "/upgrade/*", c => DataFile(c, "upgrade/" + c.Args[0]));
            r.Add("GET", "/ribbon/configuration", c => JToken.Parse(StaticText(c, "common/cloud_ribbon.json")));
            r.Add("GET", "/common/*", c => DataFile(c, "static/common/" + c.Args[0]));
            r.Add("GET", "/static/*", c => DataFile(c, "static/" + c.Args[0]));
            r.Add("GET", "/metadata/*", c => DataFile(c, "static/metadata/" + c.Args[0]));
        }

        /// <summary>The user named by the Local-uid header (analytics requests carry no token).</summary>
        private static User UidUser(Ctx c, bool required)
        {
            var uid = c.H("Local-uid");
            var user = long.TryParse(uid, out var id) ? c.Db.Users.FirstOrDefault(u => u.Id == id) : null;
            if (user == null && (required || !string.IsNullOrEmpty(uid))) throw new ApiError(Codes.InvalidArgument, "unknown Local-uid " + uid);
            return user;
        }

        /// <summary>Body Core ContentFeedbackEntity {Title, Description, Type, ShopComponentId, Email, Mobile}, kept as a
        /// "feedback" record; data: "success", which the client (ContentFeedbackDialog, FeedBackCommand) counts as accepted.</summary>
        private static object ContentFeedback(Ctx c)
        {
            if (string.IsNullOrWhiteSpace(c.Q("Description")) && string.IsNullOrWhiteSpace(c.Q("Title")))
                throw new ApiError(Codes.InvalidArgument, "feedback needs a title or a description");
            var component = c.L("ShopComponentId", "shop_component_id");
            if (component.HasValue) c.Db.Content(component.Value);
            c.Db.Record("feedback", c, c.Body, c.UserOrNull?.Id);
            return "success";
        }

        /// <summary>Body RequestFeedbackEntity {event, module, content, headers} of the user in Local-uid.</summary>
        private static object Behavior(Ctx c)
        {
            var user = UidUser(c, true);
            if (string.IsNullOrWhiteSpace(c.Q("event"))) throw new ApiError(Codes.InvalidArgument, "event is required");
            return c.Db.Record("behavior", c, c.Body, user.Id).Id;
        }

        /// <summary>?kind=feedback|behavior|track|uievent&amp;user_id=: the records kept, newest first.</summary>
        private static object Records(Ctx c)
        {
            var kind = c.Q("kind");
            var user = c.L("user_id");
            return c.Db.Records.Where(x => (kind == null || x.Kind == kind) && (user == null || x.UserId == user)).Reverse()
                .Select(x => new { id = x.Id, kind = x.Kind, userId = x.UserId, time = x.Time.ToString("s"), headers = x.Headers, body = x.Body });
        }

        // ---- upgrade ----

        private static int Compare(string a, string b)
        {
            int[] Parts(string v) => Regex.Matches(v ?? "", @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
            var x = Parts(a);
            var y = Parts(b);
            for (var i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                var d = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (d != 0) return d;
            }
            return 0;
        }

        /// <summary>The installed version (a parameter, else the Local-plugin-version header) against Data/upgrade/upgrade.json; in the shape of Entities/ResponseUpgradeEntity.</summary>
        private static object CheckUpgrade(Ctx c)
        {
            var current = c.Q("current_version", "currentVersion", "version") ?? c.H("Local-plugin-version");
            if (string.IsNullOrWhiteSpace(current)) throw new ApiError(Codes.InvalidDesktopVersion, "the installed version is not given");
            var latest = c.Db.Upgrade.LatestVersion;
            return new
            {
                cloudVersion = latest, description = c.Db.Upgrade.Description, downloadHost = c.Base + "/upgrade",
                hasUpgrade = latest != null && Compare(latest, current) > 0, upgradeType = c.Db.Upgrade.UpgradeType
            };
        }

        /// <summary>The files of Data/upgrade/{version} as a CargoManifest {Files: [{FileName "\\path", Digest md5, FileType}]}.</summary>
        private static object Manifest(Ctx c)
        {
            var folder = Path.Combine(c.Db.Folder, "upgrade", c.Args[0]);
            if (c.Args[0].Contains("..") || !Directory.Exists(folder)) return new RawReply { Status = 404, Body = new byte[0] };
            var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(f =>
            {
                var ext = Path.GetExtension(f).ToLowerInvariant();
                return new
                {
                    FileName = "\\" + f.Substring(folder.Length).TrimStart('/', '\\').Replace('/', '\\'),
                    Digest = Db.Md5(File.ReadAllBytes(f)),
                    FileType = ext == ".exe" ? 1 : ext == ".dll" ? 2 : ext == ".gp" ? 4 : ext == ".json" ? 3 : -1
                };
            });
            var json = JObject.FromObject(new { Files = files }).ToString();
            return new RawReply { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json) };
        }

        // ---- static files ----

        /// <summary>A JSON file of Data/static with {server} replaced by this server's base.</summary>
        private static string StaticText(Ctx c, string path) =>
            Encoding.UTF8.GetString(c.Db.ReadData("static/" + path) ?? throw new ApiError(Codes.SystemError, path + " is missing")).Replace("{server}", c.Base);

        private static object DataFile(Ctx c, string path)
        {
            var bytes = path.Split('/', '\\').Contains("..") ? null : c.Db.ReadData(path);
            if (bytes == null) return new RawReply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
            var ext = Path.GetExtension(path).ToLowerInvariant();
            if (path.StartsWith("static/") && (ext == ".json" || ext == ".xaml")) bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("{server}", c.Base));
            var type = ext == ".json" ? "application/json; charset=utf-8" : ext == ".png" ? "image/png" : ext == ".html" ? "text/html; charset=utf-8" : ext == ".xaml" ? "application/xaml+xml" : "application/octet-stream";
            return new RawReply { ContentType = type, Body = bytes };
        }
    }
}
