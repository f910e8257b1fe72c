// GoujianwuServer (stand-in for the content server, see README.md): downgrades, saving a stored family file for
// an older Revit. A job waits over its first look-ups, then reads the stored file's "BasicFileInfo" stream (OLE
// structured storage, as Revit writes it), rewrites the release it names to the target and files the result in
// the owner's private cloud; a file that is no structured storage or names another release fails the job.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using OpenMcdf;

namespace GoujianwuServer
{
    /// <summary>A downgrade job; Status as Core's DowngradeStatus: 1 processing, 2 success, 3 failed.</summary>
    internal class DowngradeJob
    {
        public long Id, OwnerId, StoreId;
        public string SourceName, Name;
        public int SourceVersion, TargetVersion, Status = 1, LookUps;
    }

    internal static class DowngradeHandlers
    {
        /// <summary>Look-ups a job answers as processing before it is done.</summary>
        private const int WaitingLookUps = 2;

        internal static void Register(Router r)
        {
            r.Add("POST", "/private/downgrades", Create);   // DowngradeCreationRequestData
            r.Add("GET", "/private/downgrades/{}", LookUp); // DowngradeLookUpRequestData
        }

        /// <summary>In the shape of Entities/ResponseDowngradeDataEntity.</summary>
        private static object Json(DowngradeJob job) =>
            new { id = job.Id, name = job.Name, sourceVersion = job.SourceVersion, targetVersion = job.TargetVersion, status = job.Status };

        /// <summary>Body RequestDowngradeCreationEntity {storeId, sourceName, sourceVersion, targetVersion}.</summary>
        private static object Create(Ctx c)
        {
            var user = c.User;
            var store = c.Db.Stores.FirstOrDefault(s => s.Id == c.L("storeId")) ?? throw new ApiError(Codes.Md5NotFound, "no stored file " + c.Q("storeId"));
            var source = (int)(c.L("sourceVersion") ?? 0);
            var target = (int)(c.L("targetVersion") ?? 0);
            if (target <= 0 || source <= target) throw new ApiError(Codes.InvalidArgument, "the target version must be older than the source version");
            var sourceName = string.IsNullOrWhiteSpace(c.Q("sourceName")) ? store.Name : c.Q("sourceName");
            var job = new DowngradeJob
            {
                Id = c.Db.NextId(), OwnerId = user.Id, StoreId = store.Id, SourceName = sourceName,
                SourceVersion = source, TargetVersion = target,
                Name = Path.GetFileNameWithoutExtension(sourceName) + "-" + target + Path.GetExtension(sourceName)
            };
            c.Db.Downgrades.Add(job);
            return Json(job);
        }

        private static object LookUp(Ctx c)
        {
            var user = c.User;
            var job = c.Db.Downgrades.FirstOrDefault(j => j.Id == c.Arg(0) && j.OwnerId == user.Id) ?? throw new ApiError(Codes.InvalidArgument, "no downgrade " + c.Arg(0));
            if (job.Status == 1 && ++job.LookUps > WaitingLookUps) Finish(c.Db, job);
            return Json(job);
        }

        /// <summary>Writes the downgraded copy as a new stored file and files it at the top of the owner's private cloud (its root folder).</summary>
        private static void Finish(Db db, DowngradeJob job)
        {
            var bytes = Downgrade(db.Bytes(db.Stores.First(s => s.Id == job.StoreId)), job.SourceVersion, job.TargetVersion);
            if (bytes == null)
            {
                job.Status = 3;
                return;
            }
            var root = PrivateHandlers.RootFolder(db, job.OwnerId);
            var taken = db.Private.Where(x => x.OwnerId == job.OwnerId && x.ParentId == root && x.Type == 0).Select(x => x.Name).ToList();
            for (var n = 2; taken.Contains(job.Name); n++)
                job.Name = Path.GetFileNameWithoutExtension(job.SourceName) + "-" + job.TargetVersion + " (" + n + ")" + Path.GetExtension(job.SourceName);
            var stored = new StoredFile { Id = db.NextId(), Md5 = Db.Md5(bytes), Name = job.Name, ObjectKey = "downgrades/" + job.Id + "/" + job.Name, Bytes = bytes };
            db.Stores.Add(stored);
            db.Private.Add(new PrivateItem { Id = db.NextId(), OwnerId = job.OwnerId, ParentId = root, Name = job.Name, StoreId = stored.Id });
            job.Status = 2;
        }

        /// <summary>
        /// The file with the release in its BasicFileInfo stream (UTF-16, "Format: 2021" or "Revit 2018") changed
        /// from source to target; null when it is no structured storage or names another release.
        /// </summary>
        private static byte[] Downgrade(byte[] file, int source, int target)
        {
            try
            {
                using (var memory = new MemoryStream())
                {
                    memory.Write(file, 0, file.Length);
                    using (var root = RootStorage.Open(memory, StorageModeFlags.LeaveOpen))
                    using (var stream = root.OpenStream("BasicFileInfo"))
                    {
                        var info = new byte[stream.Length];
                        stream.Read(info, 0, info.Length);
                        var text = Encoding.Unicode.GetString(info);
                        var release = Regex.Match(text, @"Format:\s*(\d{4})");
                        if (!release.Success) release = Regex.Match(text, @"Revit[^\d\r\n]{0,40}?(\d{4})");
                        if (!release.Success || release.Groups[1].Value != source.ToString()) return null;
                        var changed = Encoding.Unicode.GetBytes(text.Remove(release.Groups[1].Index, 4).Insert(release.Groups[1].Index, target.ToString()));
                        stream.Position = 0;
                        stream.Write(changed, 0, changed.Length);
                    }
                    return memory.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
