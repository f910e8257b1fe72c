// GoujianwuServer (stand-in for the content server, see README.md): the data it holds. Seeded from the JSON
// files of the Data folder; what clients write (sign-ins, favorites, uploads, renames, feedback) changes it in
// memory, so later answers follow. A restart starts again from the seed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GoujianwuServer
{
    internal class User
    {
        public long Id;
        public string LoginName, Password, Name, Email, Mobile, Avatar, MachineCode;
        public int Type; // 0 registered, 1 virtual (Core.Entities.Domain.UserType)
    }

    internal class Category
    {
        public int Id;
        public int? ParentId;
        public string Name, NameEn;
        public double Weight;
        public string[] Subjects;
    }

    /// <summary>A public component: its real files per Revit version and its family types with their parameters.</summary>
    internal class Content
    {
        public long Id;
        public string Name, Subject, Brand, Owner, Thumbnail, Platform = "revit";
        public string BrandCode;
        public long[] SceneIds = new long[0];
        public int CategoryId;
        public long? ShopId;
        public double Score;
        public Dictionary<string, string> Files = new Dictionary<string, string>(); // version -> file under Data
        public Dictionary<string, Dictionary<string, string>> Types = new Dictionary<string, Dictionary<string, string>>();
        public string[] Parametrics = new string[0];

        public int[] Versions => Files.Keys.Select(k => int.TryParse(k, out var v) ? v : 0).Where(v => v > 0).OrderBy(v => v).ToArray();
    }

    /// <summary>A scene (专题): its components name it in SceneIds.</summary>
    internal class Scene
    {
        public long Id;
        public int Index;
        public string Name, Thumbnail;
        public long? ShopId;
    }

    /// <summary>An item of a user's private cloud: a folder (Type 1) or a file (Type 0) pointing at a stored file.</summary>
    internal class PrivateItem
    {
        public long Id, OwnerId;
        public long? ParentId, StoreId, SourceContentId;
        public string Name;
        public short Type;
        public int? CategoryId;
        public DateTime Created = DateTime.Now;
    }

    /// <summary>A stored upload (or a seed file), found again by its MD5.</summary>
    internal class StoredFile
    {
        public long Id;
        public string Md5, Name, ObjectKey, Path; // Path: file under Data, when not uploaded
        public byte[] Bytes;
    }

    /// <summary>A sign-in: one auth code (kept by the client) and the tokens handed out for it.</summary>
    internal class Session
    {
        public string AuthCode;
        public List<string> Tokens = new List<string>();
        public long UserId;
    }

    /// <summary>What clients report: content feedback, behaviour feedback (install/uninstall...), tracks, UI events.</summary>
    internal class Record
    {
        public long Id;
        public string Kind;
        public long? UserId;
        public DateTime Time = DateTime.Now;
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
        public JToken Body;
    }

    internal class UpgradeInfo
    {
        public string LatestVersion, Description;
        public int UpgradeType = 1;
    }

    internal class Db
    {
        private long _nextId = 100000;

        internal string Folder;
        internal List<User> Users = new List<User>();
        internal List<Category> Categories = new List<Category>();
        internal List<Content> Contents = new List<Content>();
        internal List<Scene> Scenes = new List<Scene>();
        internal List<PrivateItem> Private = new List<PrivateItem>();
        internal List<StoredFile> Stores = new List<StoredFile>();
        internal Dictionary<long, List<long>> Favorites = new Dictionary<long, List<long>>();
        internal List<Session> Sessions = new List<Session>();
        internal List<Record> Records = new List<Record>();
        internal UpgradeInfo Upgrade = new UpgradeInfo();
        internal Dictionary<string, long[]> Operations = new Dictionary<string, long[]>();
        internal Dictionary<string, StoredFile> Policies = new Dictionary<string, StoredFile>(); // upload policy -> expected file
        internal Dictionary<string, Func<Tuple<string, byte[]>>> Downloads = new Dictionary<string, Func<Tuple<string, byte[]>>>();
        internal List<DowngradeJob> Downgrades = new List<DowngradeJob>();

        internal static Db Load(string folder)
        {
            var db = new Db { Folder = Path.GetFullPath(folder) };
            T Read<T>(string name) where T : new()
            {
                var path = Path.Combine(db.Folder, name);
                return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
            }
            db.Users = Read<List<User>>("users.json");
            db.Categories = Read<List<Category>>("categories.json");
            db.Contents = Read<List<Content>>("contents.json");
            db.Scenes = Read<List<Scene>>("scenes.json");
            db.Private = Read<List<PrivateItem>>("private.json");
            db.Favorites = Read<Dictionary<long, List<long>>>("favorites.json");
            db.Upgrade = Read<UpgradeInfo>(Path.Combine("upgrade", "upgrade.json"));
            db.Stores = Read<List<StoredFile>>("stores.json");
            foreach (var s in db.Stores.Where(s => s.Md5 == null && s.Path != null)) s.Md5 = Md5(db.ReadData(s.Path));
            var ids = db.Users.Select(u => u.Id).Concat(db.Contents.Select(c => c.Id)).Concat(db.Private.Select(p => p.Id)).Concat(db.Stores.Select(s => s.Id));
            db._nextId = Math.Max(db._nextId, ids.DefaultIfEmpty(0).Max() + 1);
            return db;
        }

        internal long NextId() => _nextId++;

        internal static string NewKey(string prefix) => prefix + Guid.NewGuid().ToString("N");

        internal static string Md5(byte[] bytes)
        {
            using (var md5 = MD5.Create()) return string.Concat(md5.ComputeHash(bytes).Select(b => b.ToString("x2")));
        }

        /// <summary>A file under the Data folder; refuses paths that leave it.</summary>
        internal byte[] ReadData(string relative)
        {
            var full = Path.GetFullPath(Path.Combine(Folder, relative.TrimStart('/', '\\')));
            if (!full.StartsWith(Folder, StringComparison.Ordinal) || !File.Exists(full)) return null;
            return File.ReadAllBytes(full);
        }

        internal Session FindSession(string tokenOrCode) =>
            Sessions.FirstOrDefault(s => s.Tokens.Contains(tokenOrCode) || s.AuthCode == tokenOrCode);

        internal Content Content(long id) =>
            Contents.FirstOrDefault(c => c.Id == id) ?? throw new ApiError(Codes.InvalidArgument, "no component " + id);

        internal Category Category(long id) => Categories.FirstOrDefault(c => c.Id == id);

        /// <summary>The category and all below it; 0 or null means every category.</summary>
        internal HashSet<int> Subtree(long? id)
        {
            if (!id.HasValue || id == 0) return new HashSet<int>(Categories.Select(c => c.Id));
            var set = new HashSet<int> { (int)id };
            for (var grew = true; grew;)
                grew = Categories.Where(c => c.ParentId.HasValue && set.Contains(c.ParentId.Value)).Select(c => set.Add(c.Id)).ToList().Any(x => x);
            return set;
        }

        /// <summary>The category's chain from the top down to it.</summary>
        internal List<Category> Ancestry(int id)
        {
            var chain = new List<Category>();
            for (var c = Category(id); c != null && chain.Count < 32; c = c.ParentId.HasValue ? Category(c.ParentId.Value) : null) chain.Insert(0, c);
            return chain;
        }

        internal List<long> FavoritesOf(long userId)
        {
            if (!Favorites.TryGetValue(userId, out var list)) Favorites[userId] = list = new List<long>();
            return list;
        }

        internal Record Record(string kind, Ctx ctx, JToken body, long? userId)
        {
            var r = new Record { Id = NextId(), Kind = kind, UserId = userId, Body = body };
            foreach (var name in ctx.Req.Headers.AllKeys.Where(k => k.StartsWith("Local-", StringComparison.OrdinalIgnoreCase) || k.StartsWith("X-Analyzer", StringComparison.OrdinalIgnoreCase)))
                r.Headers[name] = ctx.Req.Headers[name];
            Records.Add(r);
            Console.WriteLine($"  recorded {kind} #{r.Id} user={userId}: {body?.ToString(Formatting.None)}");
            return r;
        }

        /// <summary>A download link, valid while the server runs, to bytes resolved when it is fetched.</summary>
        internal string DownloadUrl(string baseUrl, string fileName, Func<Tuple<string, byte[]>> resolve)
        {
            var key = NewKey("");
            Downloads[key] = resolve;
            return baseUrl + "/files/" + key + "/" + Uri.EscapeDataString(fileName);
        }

        internal byte[] Bytes(StoredFile s) => s.Bytes ?? (s.Path == null ? null : ReadData(s.Path));
    }
}
