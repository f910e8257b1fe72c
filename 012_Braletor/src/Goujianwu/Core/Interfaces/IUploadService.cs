/*
 * Declares an upload queue. Uploads are added from file paths, optionally under a parent id and a
 * category, and can be removed, retried, started, and read back by id or by status. Changes are
 * reported through three list-carrying events, three single-item events, and a plain
 * ItemsSourceChanged. The mutating members return void, so callers follow outcomes through these
 * events or by reading uploads back.
 */
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Events;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Events;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IUploadService
    {
        event EventHandler ItemsSourceChanged;

        /// <summary>
        /// These are the batch counterparts of UploadAdded, UploadChanged and UploadRemoved below,
        /// carrying lists instead of a single id or ChangeItem.
        /// </summary>
        event EventHandler<GeneralEventArgs<List<EntityId>>> UploadsAdded;
        event EventHandler<GeneralEventArgs<List<ChangeItem>>> UploadsChanged;
        event EventHandler<GeneralEventArgs<List<EntityId>>> UploadsRemoved;

        event EventHandler<GeneralEventArgs<EntityId>> UploadAdded;
        event EventHandler<GeneralEventArgs<ChangeItem>> UploadChanged;
        event EventHandler<GeneralEventArgs<EntityId>> UploadRemoved;

        Task<UploadEntity> GetUpload(EntityId uploadId);

        Task<UploadEntity[]> GetUploads(UploadStatus status);

        Task<UploadEntity[]> GetUploads();

        void LoadData();

        void NewUpload(string path);

        void NewUpload(EntityId parentId, string path);

        void NewUploads(string[] paths);

        void NewUploads(EntityId parentId, string[] paths);

        /// <summary>
        /// Uploads under the parent into the category (the enterprise spaces' uploads).
        /// </summary>
        void NewUploads(EntityId parentId, EntityId categoryId, string[] paths);

        void Remove(EntityId uploadId);

        void Remove(EntityId[] ids);

        void Retry(EntityId uploadId);

        void Start();
    }
}
