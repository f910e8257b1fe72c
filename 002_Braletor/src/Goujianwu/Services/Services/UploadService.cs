/*
 * Keeps a per-user list of file uploads in memory, keyed by upload id, and saves it to a JSON
 * records file. A shared space gets its own file next to the private one. New uploads enter as
 * Queueing. Dispatch hands as many of them as there are idle workers to a fixed, lazily built set
 * of uploaders, passing this service as the context they report status and progress back to. Each
 * single change raises an event and rewrites the file, and the user service's events reload or
 * empty the list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Storage;

namespace Braletor.Goujianwu.Services.Services
{
    internal class UploadService : LogObject, IUploadService, IUploadContext
    {
        /// <summary>
        /// Fixed pool size: Dispatch never has more uploads in the Downloading state from one call
        /// than there are idle workers out of these three.
        /// </summary>
        private int UploaderCount { get; } = 3;

        private IContentService _contentService;
        private List<IUploader> _uploaderWorkers;

        private readonly object _uploadsLocker=new object();

        /// <summary>
        /// Static, so every instance shares it, keyed by records-file path; a storage is created on
        /// the first read or write of a path and reused after that.
        /// </summary>
        private static IDictionary<string, IStorage<List<UploadEntity>>> Stores { get; } = new Dictionary<string, IStorage<List<UploadEntity>>>();

        /// <summary>
        /// ReadStore replaces the whole contents of this list; every other change goes through the
        /// events and rewrites the file.
        /// </summary>
        private ConcurrentDictionary<EntityId, UploadEntity> UploadList { get; } = new ConcurrentDictionary<EntityId, UploadEntity>();


        /// <summary>
        /// A null space id makes IsShared false, so this instance reads and writes the private
        /// records file.
        /// </summary>
        internal UploadService() : this(null)
        {
        }

        /// <summary>
        /// The upload service UploadServiceManager keeps under a space. The uploads go the
        /// Uploader's way, into the private space; a shared space's completed ones are then shared
        /// into it. Its records are kept apart from the private ones.
        /// </summary>
        internal UploadService(EntityId spaceId)
        {
            SpaceId = spaceId;
            // SpaceId is set first because GetStorePath uses IsShared to choose the file;
            // ReadStore is async void, so the list may still be empty when the constructor
            // returns.
            ReadStore();

            UserService.UserStatusChanged += UserService_UserStatusChanged;

            UserService.UserSignedIn += UserService_UserSignedIn;
        }

        /// <summary>
        /// Resolved once and cached, while UserService is resolved again on each access.
        /// </summary>
        private IContentService ContentService => _contentService ?? (_contentService = Container.GetService<IContentService>());

        private EntityId RootContentId { get; set; }

        private EntityId SpaceId { get; }

        /// <summary>
        /// Both a null id and the private id count as private; only a shared space changes the file
        /// name and shares completed uploads into the space.
        /// </summary>
        private bool IsShared => SpaceId != null && !SpaceId.Equals(SpaceEntityMixin.PrivateId);

        private IEnumerable<IUploader> UploadWorkers
        {
            get
            {
                // Built on first use and then reused, so the same workers serve every later
                // dispatch.
                if (_uploaderWorkers == null)
                {
                    _uploaderWorkers = new List<IUploader>();
                    for (var c = 0; c < UploaderCount; c++)
                        _uploaderWorkers.Add(Container.GetService<IUploader>());
                }
                return _uploaderWorkers;
            }
        }

        private IUserService UserService => Container.GetService<IUserService>();

        public async void ChangeUploadStatus(EntityId uploadId, UploadStatus status)
        {
            UploadList.TryGetValue(uploadId, out var upload);
            // An id that is no longer listed, for example one removed while its worker ran, is
            // ignored without an event.
            if (null == upload)
                return;
            // A shared space's upload is completed once the uploaded content is shared into the
            // space, under the upload's category (the parent of a content there).
            if (status == UploadStatus.Completed && IsShared)
                status = (await ContentService.Create(SpaceId, PartitionEntityMixin.DefaultPartitionId,
                    new ContentCreationData(ContentCreationAction.Collect)
                    {
                        SourceContentId = new EntityId(upload.ContentId),
                        ParentContentId = new EntityId(upload.CategoryId)
                    })).Result == Result.Success ? UploadStatus.Completed : UploadStatus.Failed;
            var old = upload.Status;
            upload.Status = status;

            // The change event carries both the old and the new status, and OnUploadChanged also
            // rewrites the records file.
            OnUploadChanged(new ChangeItem(ChangeType.Update, uploadId, new Change("Status", old, status)));

            // Any status other than these two is taken to mean the worker has let go of this
            // upload, so the next queued uploads are started.
            if (status != UploadStatus.Downloading && status != UploadStatus.Queueing)
                Dispatch();
        }

        public void ReportProgress(EntityId uploadId, int uploadedBytes)
        {
            UploadList.TryGetValue(uploadId, out var upload);
            if (null == upload)
                return;
            var old = upload.Progress;
            // The value is stored exactly as reported, in bytes, and every report rewrites the
            // file as well.
            upload.Progress = uploadedBytes;

            OnUploadChanged(new ChangeItem(ChangeType.Update, uploadId, new Change("Progress", old, upload.Progress)));
        }

        public Task<UploadEntity> GetUpload(EntityId uploadId)
        {
            UploadList.TryGetValue(uploadId, out var upload);
            return Task.FromResult(upload);
        }

        public Task<UploadEntity[]> GetUploads(UploadStatus status)
        {
            // Values are copied with ToList before filtering, so later additions do not affect the
            // array returned.
            return Task.FromResult(UploadList.Values.ToList().Where(u => u.Status == status).ToArray());
        }

        public Task<UploadEntity[]> GetUploads()
        {
            return Task.FromResult(UploadList.Values.ToArray());
        }

        public event EventHandler ItemsSourceChanged;

        public void LoadData()
        {
            ReadStore();
        }

        /// <summary>
        /// Without a parent, the private space's root content is used; if no root can be found the
        /// path is dropped without notice, and since this is async void the caller cannot await it.
        /// </summary>
        public async void NewUpload(string path)
        {
            var contentId = await GetRootContentId().ConfigureAwait(false);
            if (null != contentId)
                NewUpload(contentId, path);
        }

        public void NewUpload(EntityId parentId, string path)
        {
            InnerNewUpload(parentId,path);
        }

        public async void NewUploads(string[] paths)
        {
            var contentId = await GetRootContentId().ConfigureAwait(false);
            if (null != contentId)
                NewUploads(contentId, paths);
        }

        /// <summary>
        /// The transaction flag stops each item from dispatching; a single Dispatch runs after all
        /// are added, though each item still raises UploadAdded and rewrites the file.
        /// </summary>
        public void NewUploads(EntityId parentId, string[] paths)
        {
            paths.ToList().ForEach(path =>
            {
                InnerNewUpload(parentId,path,true);
            });
            Dispatch();
        }

        public void NewUploads(EntityId parentId, EntityId categoryId, string[] paths)
        {
            paths.ToList().ForEach(path =>
            {
                InnerNewUpload(parentId, path, true, categoryId);
            });
            Dispatch();
        }

        public void Remove(EntityId uploadId)
        {
            // The removal event is raised even when the id was not listed; a worker already
            // running this upload is not stopped, and its later reports are ignored by the lookup.
            UploadList.TryRemove(uploadId, out var upload);
            OnUploadRemoved(uploadId);
        }

        public void Remove(EntityId[] ids)
        {
            ids.ToList().ForEach(id =>
            {
                UploadList.TryRemove(id, out var upload);
            });
            OnUploadsRemoved(ids);
        }

        /// <summary>
        /// Any upload is put back to Queueing whatever its current status; it starts only if a
        /// worker is idle in the Dispatch that follows.
        /// </summary>
        public async void Retry(EntityId uploadId)
        {
            var upload = await GetUpload(uploadId);
            if (null == upload)
                return;
            var old = upload.Status;
            upload.Status = UploadStatus.Queueing;

            OnUploadChanged(new ChangeItem(ChangeType.Update, uploadId, new Change("Status", old, upload.Status)));

            Dispatch();
        }

        public void Start()
        {
            // Starts queued uploads, such as those loaded from the records file, without adding
            // new ones.
            Dispatch();
        }

        public event EventHandler<GeneralEventArgs<EntityId>> UploadAdded;

        public event EventHandler<GeneralEventArgs<ChangeItem>> UploadChanged;

        public event EventHandler<GeneralEventArgs<EntityId>> UploadRemoved;

        public event EventHandler<GeneralEventArgs<List<EntityId>>> UploadsAdded;

        public event EventHandler<GeneralEventArgs<List<ChangeItem>>> UploadsChanged;

        public event EventHandler<GeneralEventArgs<List<EntityId>>> UploadsRemoved;

        /// <summary>
        /// Raises UploadsRemoved directly instead of through OnUploadsRemoved, so the emptied list
        /// is not written to the current user's file.
        /// </summary>
        private async Task Clear()
        {
            var downloads = await GetUploads();

            var ids = downloads.Select(u => u.Id).ToList();
            ids.ForEach(id =>
            {
                UploadList.TryRemove(id, out var upload);
            });
            UploadsRemoved?.Invoke(this, new GeneralEventArgs<List<EntityId>>(ids));
        }

        private void Dispatch()
        {
            // Example: with three workers and one busy, two are idle, so at most two queued
            // uploads start; with none idle nothing happens.
            var workers = UploadWorkers.Where(u => !u.IsBusy).ToList();
            if (workers.Count == 0)
                return;
            // Queued uploads are taken in the dictionary's enumeration order, which need not be
            // the order they were added.
            var queues = UploadList.Values.ToList()?.Where(u => u.Status == UploadStatus.Queueing).Take(workers.Count).ToList();
            for (var c = 0; c < queues.Count; c++)
            {
                // The status is set directly instead of through ChangeUploadStatus, so no change
                // event is raised and the store is not rewritten; this also avoids calling
                // Dispatch again from inside Dispatch. It is set before the worker starts, so a
                // quick result (a vanished file fails at once) is not overwritten by it.
                queues[c].Status = UploadStatus.Downloading;
                workers[c].Start(queues[c], this);
            }
        }

        private async Task<EntityId> GetRootContentId()
        {
            if (null == RootContentId)
            {
                // Lists the private space's top-level contents in the default partition and takes
                // the first one's id as the root; the id is cached only when one is found, so a
                // failed lookup is tried again on the next call.
                var wrapper = await ContentService.ListAll(SpaceEntityMixin.PrivateId,PartitionEntityMixin.DefaultPartitionId, new ListContentCriteriaEntity { ParentId = null });
                if (wrapper.Result == Result.Success)
                    RootContentId = wrapper.Data?.FirstOrDefault()?.Id;
            }

            return RootContentId;
        }

        private async Task<string> GetStorePath(EntityId userId = null)
        {
            // Uses the given user id, otherwise the signed-in user; with no user the path is null
            // and reads and writes are skipped.
            long? id = null;
            if (null != userId)
                id = userId.AsInt64();
            else
            {
                var wrapper = await UserService.GetUser();
                if (wrapper.Result == Result.Success)
                    id = wrapper.Data.Id.AsInt64();
            }

            var path = id == null ? null : UsersFolder.Default.GetUserFolder(id.Value).UploadRecordsFilePath;
            // For a shared space the space id's text goes before the extension: records.json with
            // a space id printing as 7 becomes records.7.json.
            return path == null || !IsShared ? path : Path.ChangeExtension(path, SpaceId + Path.GetExtension(path));
        }

        private void InnerNewUpload(EntityId parentId, string path, bool transaction = false, EntityId categoryId = null)
        {
            // CategoryId stays null unless given; Queueing makes the upload eligible for the next
            // Dispatch.
            var upload = new UploadEntity(parentId.AsInt64(), path)
            {
                CategoryId = categoryId?.AsInt64(),
                Status = UploadStatus.Queueing
            };

            UploadList.TryAdd(upload.Id, upload);
            OnUploadAdded(upload.Id);

            if (!transaction)
                Dispatch();
        }

        private void OnItemsSourceChanged()
        {
            ItemsSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnUploadAdded(EntityId added)
        {
            UploadAdded?.Invoke(this, new GeneralEventArgs<EntityId>(added));

            WriteStore();
        }
        
        private void OnUploadChanged(ChangeItem change)
        {
            UploadChanged?.Invoke(this, new GeneralEventArgs<ChangeItem>(change));

            WriteStore();
        }

        private void OnUploadRemoved(EntityId removed)
        {
            UploadRemoved?.Invoke(this, new GeneralEventArgs<EntityId>(removed));

            WriteStore();
        }

        private void OnUploadsAdded(IEnumerable<EntityId> added)
        {
            UploadsAdded?.Invoke(this, new GeneralEventArgs<List<EntityId>>(added.ToList()));

            WriteStore();
        }

        private void OnUploadsChanged(List<ChangeItem> changes)
        {
            UploadsChanged?.Invoke(this, new GeneralEventArgs<List<ChangeItem>>(changes));

            WriteStore();
        }

        private void OnUploadsRemoved(IEnumerable<EntityId> removed)
        {
            UploadsRemoved?.Invoke(this, new GeneralEventArgs<List<EntityId>>(removed.ToList()));

            WriteStore();
        }

        private async void ReadStore(string path = null)
        {
            // The path is awaited before the lock is taken, because a lock cannot contain an
            // await.
            var key = string.IsNullOrWhiteSpace(path) ? await GetStorePath() : path;
            if (string.IsNullOrWhiteSpace(key))
                return;
            List<UploadEntity> uploads = null;
            lock (_uploadsLocker) {
                try
                {
                    if (!Stores.ContainsKey(key))
                        Stores.Add(key,
                            new JsonFileStorage<List<UploadEntity>>(key,
                                new CacheTimeStrategy<List<UploadEntity>>() { EnableCache = true, CacheTime = TimeSpan.FromSeconds(30) }));
                    uploads = Stores[key].Read()?.Select(
                        u =>
                        {
                            // Statuses are repaired on load: an upload that was Downloading when
                            // last saved did not finish, so it is queued again, and a queued one
                            // whose source file no longer exists becomes Interrupt so Dispatch
                            // skips it.
                            if (u.Status == UploadStatus.Downloading)
                                u.Status = UploadStatus.Queueing;
                            if (u.Status == UploadStatus.Queueing && !File.Exists(u.SourceFilePath))
                                u.Status = UploadStatus.Interrupt;
                            return u;
                        })
                        .ToList();
                }
                catch (Exception e)
                {
                    // A failed read is only logged; uploads stays null, so the list below ends up
                    // empty.
                    Error(e);
                }
            }

            // The list is cleared and refilled outside the lock and is not written back, so the
            // repaired statuses reach the file only with the next change.
            UploadList.Clear();
            uploads?.ForEach(u =>
            {
                UploadList.TryAdd(u.Id, u);
            });
        }

        /// <summary>
        /// The current list is first written to the previous user's file, whose path comes from
        /// e.OldValue; the in-memory list is then cleared without writing any file.
        /// </summary>
        private async void UserService_UserSignedIn(object sender, GeneralChangedEventArgs<EntityId> e)
        {
            // When e.OldValue is null there is no previous user's file, so nothing is written.
            if (null != e.OldValue)
                WriteStore(await GetStorePath(e.OldValue));

            await Clear();
        }

        private void UserService_UserStatusChanged(object sender, GeneralEventArgs<UserStatus> e)
        {
            // A user status change reloads the records for the user now current and tells bound
            // views to refresh their whole source.
            ReadStore();

            OnItemsSourceChanged();
        }

        private async void WriteStore(string path=null)
        {
            try
            {
                // The outer catch covers a failing user lookup while the path is resolved; the
                // inner one covers storage errors, and both only log.
                var key = string.IsNullOrWhiteSpace(path)? await GetStorePath():path;
                if (string.IsNullOrWhiteSpace(key))
                    return;
                // A snapshot of the values is taken before the lock, and that snapshot is what
                // gets stored.
                var downloads = UploadList.Values.ToList();
                lock (_uploadsLocker) {
                    try
                    {
                        if (!Stores.ContainsKey(key))
                            Stores.Add(key,
                                new JsonFileStorage<List<UploadEntity>>(key,
                                    new CacheTimeStrategy<List<UploadEntity>>() { EnableCache = true, CacheTime = TimeSpan.FromSeconds(30) }));
                        Stores[key].Store(downloads);
                    }
                    catch (Exception e)
                    {
                        Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }
}
