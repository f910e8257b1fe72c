// GoujianwuServer (stand-in for the content server, see README.md): each user's private cloud and uploads.
// Folders and files a user owns (create, rename, move, copy, delete, list, download), the stores that find an
// uploaded file again by MD5, the upload policy and the upload itself (a multipart POST to /oss), and sharing.
// Each user's cloud has one root folder, the only item of the top level: the client takes the first item
// listed with no parent as its root (GoujianwuFileSystem.GetRootDirectory, UploadService.GetRootContentId).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GoujianwuServer
{
    internal static class PrivateHandlers
    {
        internal static void Register(Router r)
        {
            // Requests/Content (private), Requests/Operation, Requests/Store
            r.Add("GET", "/private/contents/_search", c => Mine(c).Where(x => Has(x.Name, c.Q("keyword"))).Take(50).Select(x => Json(c, x)));
            r.Add("GET", "/private/contents/batch", BatchStatus);
            r.Add("POST", "/private/contents/batch", c => Operation(c).Select(id => Create(c, id, c.L("parent_id"), null)).Select(x => Json(c, x)));
            r.Add("DELETE", "/private/contents/batch", c => Operation(c).Sum(id => Delete(c, id)));
            r.Add("PATCH", "/private/contents/batch", c => Operation(c).Select(id => Alter(c, id, c.Q("name"), c.L("parent_id"))).Count());
            r.Add("GET", "/private/contents", List);
            r.Add("POST", "/private/contents", c => Json(c, Create(c, c.L("sourceId"), c.L("parentId", "parent_id"), c.Q("name"))));
            r.Add("GET", "/private/contents/{}", c => Json(c, Item(c, c.Arg(0))));
            r.Add("DELETE", "/private/contents/{}", c => Delete(c, c.Arg(0)));
            r.Add("PATCH", "/private/contents/{}", c => Json(c, Alter(c, c.Arg(0), c.Q("name"), c.L("parent_id", "parentId"))));
            r.Add("GET", "/private/contents/{}/download_url", DownloadUrl);
            r.Add("GET", "/private/contents/{}/parent", Parents);
            r.Add("GET", "/private/contents/{}/check/name", c => Mine(c).Any(x => Same(x.ParentId, c.Arg(0)) && x.Name == c.Q("name") && (c.L("type") == null || x.Type == c.L("type"))));
            r.Add("POST", "/operations", c => Commit(c));
            r.Add("POST", "/private/share", Share);
            r.Add("GET", "/stores/id", c => c.Db.Stores.Where(s => s.Md5 == (c.Q("md5") ?? "").ToLowerInvariant()).Select(s => s.Id).ToArray());
            r.Add("POST", "/stores/post_policy", Policy);
            r.Add("POST", "/oss", Upload);
            r.Add("POST", "/stores", StoreId);
        }

        private static bool Has(string text, string word) => string.IsNullOrEmpty(word) || (text ?? "").IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;

        private static bool Same(long? parent, long? other) => (parent ?? 0) == (other ?? 0);

        private static IEnumerable<PrivateItem> Mine(Ctx c)
        {
            var user = c.User;
            RootFolder(c.Db, user.Id);
            return c.Db.Private.Where(x => x.OwnerId == user.Id);
        }

        /// <summary>The id of the user's root folder, made on first use for a user the data gives none.</summary>
        internal static long RootFolder(Db db, long ownerId)
        {
            var root = db.Private.FirstOrDefault(x => x.OwnerId == ownerId && x.ParentId == null && x.Type == 1);
            if (root == null) db.Private.Add(root = new PrivateItem { Id = db.NextId(), OwnerId = ownerId, Name = "我的云盘", Type = 1 });
            return root.Id;
        }

        /// <summary>The folder meant by a parent id: the user's root folder for none or 0.</summary>
        private static long Folder(Ctx c, long? parentId) =>
            parentId.HasValue && parentId != 0 ? parentId.Value : RootFolder(c.Db, c.User.Id);

        private static PrivateItem Item(Ctx c, long? id) =>
            Mine(c).FirstOrDefault(x => x.Id == id) ?? throw new ApiError(Codes.InvalidArgument, "no private content " + id);

        /// <summary>In the shape of Entities/ResponseContentEntity.</summary>
        private static JObject Json(Ctx c, PrivateItem x)
        {
            var source = x.SourceContentId.HasValue ? c.Db.Contents.FirstOrDefault(p => p.Id == x.SourceContentId) : null;
            return JObject.FromObject(new
            {
                id = x.Id, name = x.Name, categoryId = x.CategoryId ?? source?.CategoryId, collected = false, collect = false,
                parametricSize = source?.Parametrics.Length ?? 0, parentId = x.ParentId, platforms = new[] { "revit" },
                platformVersions = (source?.Versions ?? new int[0]).Select(v => new { platform = "revit", version = v }),
                registered = true, rfaId = x.StoreId ?? x.SourceContentId, status = 99, thumbnail = source?.Thumbnail, type = x.Type,
                familyTypeNames = source?.Types.Keys.ToArray(), owner = c.User.Name
            });
        }

        private static object List(Ctx c)
        {
            var parent = c.L("parent_id");
            var keyword = c.Q("keyword");
            var category = c.L("category_id");
            var items = Mine(c).Where(x => (!string.IsNullOrEmpty(keyword) || Same(x.ParentId, parent)) && Has(x.Name, keyword)
                                           && (category == null || category == 0 || c.Db.Subtree(category).Contains(x.CategoryId ?? -1)))
                .OrderByDescending(x => x.Type).ThenBy(x => x.Name, StringComparer.Ordinal);
            return ContentHandlers.Page(c, items).Select(x => Json(c, x));
        }

        /// <summary>
        /// The kind of creation follows from sourceId: none makes a folder, a store id files an upload, an own
        /// item is copied, a public component is collected (copied into the private cloud).
        /// </summary>
        private static PrivateItem Create(Ctx c, long? sourceId, long? parentId, string name)
        {
            var user = c.User;
            if (Item(c, Folder(c, parentId)).Type != 1) throw new ApiError(Codes.InvalidArgument, "parent is not a folder");
            var item = new PrivateItem { Id = c.Db.NextId(), OwnerId = user.Id, ParentId = Folder(c, parentId), Name = name };
            var store = sourceId.HasValue ? c.Db.Stores.FirstOrDefault(s => s.Id == sourceId) : null;
            var own = sourceId.HasValue ? Mine(c).FirstOrDefault(x => x.Id == sourceId) : null;
            var component = sourceId.HasValue ? c.Db.Contents.FirstOrDefault(x => x.Id == sourceId) : null;
            if (!sourceId.HasValue)
            {
                if (string.IsNullOrWhiteSpace(name)) throw new ApiError(Codes.InvalidArgument, "a folder needs a name");
                item.Type = 1;
            }
            else if (store != null) item.StoreId = store.Id;
            else if (own != null)
            {
                if (own.Type == 1) throw new ApiError(Codes.InvalidArgument, "folders are not copied");
                item.Name = name ?? own.Name;
                item.StoreId = own.StoreId;
                item.SourceContentId = own.SourceContentId;
                item.CategoryId = own.CategoryId;
            }
            else if (component != null)
            {
                item.SourceContentId = component.Id;
                item.CategoryId = component.CategoryId;
            }
            else throw new ApiError(Codes.Md5NotFound, "no stored file or component " + sourceId);
            item.Name = item.Name ?? store?.Name ?? component?.Name + ".rfa";
            if (Mine(c).Any(x => Same(x.ParentId, item.ParentId) && x.Name == item.Name && x.Type == item.Type))
                throw new ApiError(Codes.RfaAlreadyExists, item.Name + " already exists here");
            c.Db.Private.Add(item);
            return item;
        }

        private static int Delete(Ctx c, long id)
        {
            var item = Item(c, id);
            var count = Mine(c).Where(x => x.ParentId == id).Select(x => x.Id).ToList().Sum(child => Delete(c, child));
            c.Db.Private.Remove(item);
            return count + 1;
        }

        /// <summary>Renames (name) and/or moves (parent_id; 0 is the root folder) one item.</summary>
        private static PrivateItem Alter(Ctx c, long id, string name, long? parentId)
        {
            var item = Item(c, id);
            var newParent = parentId.HasValue ? Folder(c, parentId) : item.ParentId;
            if (newParent.HasValue && (Item(c, newParent).Type != 1 || Ancestors(c, newParent.Value).Any(a => a.Id == id) || newParent == id))
                throw new ApiError(Codes.InvalidArgument, "cannot move into that folder");
            var newName = string.IsNullOrWhiteSpace(name) ? item.Name : name.Trim();
            if (Mine(c).Any(x => x.Id != id && Same(x.ParentId, newParent) && x.Name == newName && x.Type == item.Type))
                throw new ApiError(Codes.RfaAlreadyExists, newName + " already exists here");
            item.Name = newName;
            item.ParentId = newParent;
            return item;
        }

        /// <summary>The folders above an item, nearest first.</summary>
        private static List<PrivateItem> Ancestors(Ctx c, long id)
        {
            var chain = new List<PrivateItem>();
            for (var x = Item(c, id); x.ParentId.HasValue && chain.Count < 64;) chain.Add(x = Item(c, x.ParentId));
            return chain;
        }

        private static object Parents(Ctx c)
        {
            var chain = Ancestors(c, c.Arg(0));
            return (c.B("recursive") == true ? chain : chain.Take(1)).Select(x => Json(c, x)).ToArray();
        }

        private static object DownloadUrl(Ctx c)
        {
            var item = Item(c, c.Arg(0));
            if (item.Type == 1) throw new ApiError(Codes.GetDownloadUrlFailed, "a folder has no file");
            var db = c.Db;
            if (item.StoreId.HasValue)
            {
                var store = db.Stores.First(s => s.Id == item.StoreId);
                return db.DownloadUrl(c.Base, item.Name, () => Tuple.Create(item.Name, db.Bytes(store)));
            }
            var file = ContentHandlers.PickFile(db.Content(item.SourceContentId ?? 0), c.L("version"));
            return db.DownloadUrl(c.Base, item.Name, () => Tuple.Create(item.Name, db.ReadData(file.Value)));
        }

        /// <summary>Body [ids] of the user's items; the link names them (Entities/ResponseNetDiskContentSharingInfo), for 7 days.</summary>
        private static object Share(Ctx c)
        {
            var items = (c.BodyArray ?? new JArray()).Where(t => t.Type == JTokenType.Integer).Select(t => Item(c, (long)t)).ToArray();
            if (items.Length == 0) throw new ApiError(Codes.InvalidArgument, "no ids");
            var key = Db.Md5(Encoding.UTF8.GetBytes(c.User.Id + ":" + string.Join(",", items.Select(x => x.Id))));
            return new { sharingUrl = c.Base + "/share/" + key, expirationTime = DateTime.Now.Date.AddDays(7) };
        }

        // ---- batch operations: POST /operations names the ids, the batch request names the key ----

        private static object Commit(Ctx c)
        {
            var ids = (c.BodyArray ?? new JArray()).Where(t => t.Type == JTokenType.Integer).Select(t => (long)t).ToArray();
            if (ids.Length == 0) throw new ApiError(Codes.InvalidArgument, "no ids");
            foreach (var id in ids) Item(c, id);
            var key = Db.NewKey("op_");
            c.Db.Operations[key] = ids;
            return key;
        }

        private static long[] Operation(Ctx c)
        {
            var key = c.Q("X-GJW-OperationKey") ?? c.H("X-GJW-OperationKey");
            if (key == null || !c.Db.Operations.TryGetValue(key, out var ids)) throw new ApiError(Codes.InvalidArgument, "unknown operation key");
            return ids;
        }

        private static object BatchStatus(Ctx c) =>
            Operation(c).Select(id => new { contentId = id, status = Mine(c).Any(x => x.Id == id) ? 99 : 0 }).ToArray();

        // ---- uploads ----

        /// <summary>Body RequestStoreEntity {md5, name}; the reply (Entities/ResponseOssPolicyEntity) tells where to POST the file.</summary>
        private static object Policy(Ctx c)
        {
            var user = c.User;
            var md5 = c.Q("md5");
            var name = c.Q("name");
            if (string.IsNullOrWhiteSpace(md5) || string.IsNullOrWhiteSpace(name)) throw new ApiError(Codes.InvalidArgument, "md5 and name are required");
            var policy = Db.NewKey("pl_");
            var key = "uploads/" + user.Id + "/" + md5.ToLowerInvariant() + "/" + name;
            c.Db.Policies[policy] = new StoredFile { Md5 = md5.ToLowerInvariant(), Name = name, ObjectKey = key };
            return new { host = c.Base + "/oss", formParameters = new Dictionary<string, string> { ["key"] = key, ["policy"] = policy, ["success_action_status"] = "200" }, objectKey = key };
        }

        /// <summary>The multipart upload: form fields key and policy, then the file; data is the new store id.</summary>
        private static object Upload(Ctx c)
        {
            var parts = Multipart(c);
            if (!parts.TryGetValue("policy", out var policyPart) || !c.Db.Policies.TryGetValue(Encoding.UTF8.GetString(policyPart.Item2), out var expected))
                throw new ApiError(Codes.InvalidArgument, "unknown upload policy");
            var fields = new[] { "key", "policy", "success_action_status" };
            var file = parts.Values.FirstOrDefault(p => p.Item1 != null) ?? parts.Where(p => !fields.Contains(p.Key)).Select(p => p.Value).FirstOrDefault();
            if (file == null) throw new ApiError(Codes.InvalidArgument, "no file in the upload");
            if (Db.Md5(file.Item2) != expected.Md5) throw new ApiError(Codes.Md5NotFound, "the uploaded bytes do not have the announced md5");
            var stored = c.Db.Stores.FirstOrDefault(s => s.ObjectKey == expected.ObjectKey);
            if (stored == null)
            {
                stored = new StoredFile { Id = c.Db.NextId(), Md5 = expected.Md5, Name = expected.Name, ObjectKey = expected.ObjectKey, Bytes = file.Item2 };
                c.Db.Stores.Add(stored);
            }
            return stored.Id;
        }

        /// <summary>Body {objectKey, md5, name} of an uploaded object; data {id}.</summary>
        private static object StoreId(Ctx c)
        {
            var key = c.Q("objectKey", "object_key");
            var stored = c.Db.Stores.FirstOrDefault(s => s.ObjectKey == key) ?? throw new ApiError(Codes.Md5NotFound, "nothing uploaded under " + key);
            var md5 = c.Q("md5");
            if (md5 != null && !string.Equals(md5, stored.Md5, StringComparison.OrdinalIgnoreCase)) throw new ApiError(Codes.Md5NotFound, "md5 differs from the upload");
            return new { id = stored.Id };
        }

        /// <summary>name -> (file name or null, bytes) of each part of a multipart/form-data body.</summary>
        private static Dictionary<string, Tuple<string, byte[]>> Multipart(Ctx c)
        {
            var result = new Dictionary<string, Tuple<string, byte[]>>();
            var type = c.Req.ContentType ?? "";
            var at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0) throw new ApiError(Codes.InvalidArgument, "not a multipart body");
            var boundary = Encoding.ASCII.GetBytes("--" + type.Substring(at + 9).Trim('"', ' '));
            var raw = c.Raw;
            var pos = IndexOf(raw, boundary, 0);
            while (pos >= 0)
            {
                var start = pos + boundary.Length + 2; // past the boundary and its CRLF
                var next = IndexOf(raw, boundary, start);
                if (next < 0 || start >= raw.Length) break;
                var headEnd = IndexOf(raw, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0 || headEnd > next) break;
                var head = Encoding.UTF8.GetString(raw, start, headEnd - start);
                var body = raw.Skip(headEnd + 4).Take(next - 2 - (headEnd + 4)).ToArray(); // less the CRLF before the boundary
                string Attr(string name)
                {
                    var i = head.IndexOf(name + "=\"", StringComparison.OrdinalIgnoreCase);
                    return i < 0 ? null : head.Substring(i + name.Length + 2, head.IndexOf('"', i + name.Length + 2) - i - name.Length - 2);
                }
                var partName = Attr(" name") ?? Attr(";name") ?? "file";
                result[partName] = Tuple.Create(Attr("filename"), body);
                pos = next;
            }
            return result;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
