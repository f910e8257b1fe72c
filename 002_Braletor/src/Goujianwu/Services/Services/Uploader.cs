/*
 * Uploads one local file at a time into the private space on a BackgroundWorker and reports
 * progress and the final status to an upload context. Start stores the context and hands the
 * upload to the worker. DoWork streams the file into ContentService.Create, passing this object as
 * the progress sink. ReportProgress relays percentages to the context through ProgressChanged.
 * When the work ends, the completed handler writes Completed or Failed for the upload.
 */
#region using

using System;
using System.ComponentModel;
using System.IO;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;

#endregion

namespace Braletor.Goujianwu.Services.Services
{
    internal class Uploader : LogObject, IProgress, IUploader
    {
        /// <summary>
        /// Resolved from Container on first use and then kept.
        /// </summary>
        private IContentService _contentService;
        /// <summary>
        /// Set by Start. The Context property resolves it from Container only if it is still null.
        /// </summary>
        private IUploadContext _context;

        public Uploader()
        {
            Worker = new BackgroundWorker
                         {
                             WorkerReportsProgress = true,
                             WorkerSupportsCancellation = true
                         };
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            Worker.DoWork += Worker_DoWork;
        }

        public bool IsBusy
        {
            get
            {
                return Worker.IsBusy;
            }
        }

        public string Name { get; private set; }

        private IContentService ContentService
        {
            get
            {
                return _contentService ?? (_contentService = Container.GetService<IContentService>());
            }
        }

        private IUploadContext Context
        {
            get
            {
                return _context ?? (_context = Container.GetService<IUploadContext>());
            }
        }

        private BackgroundWorker Worker { get; }

        public void ReportProgress(double progress, object data)
        {
            // The cast truncates, so 42.9 is reported as 42. The data object reaches
            // Worker_ProgressChanged as e.UserState.
            Worker.ReportProgress((int)progress, data);
        }

        public void SetName(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Start must not be called while IsBusy is true, because BackgroundWorker.RunWorkerAsync
        /// throws InvalidOperationException on a busy worker.
        /// </summary>
        public void Start(UploadEntity upload, IUploadContext context)
        {
            _context = context;
            Worker.RunWorkerAsync(upload);
        }

        public void Stop()
        {
            // Only sets CancellationPending. DoWork checks it once, before the upload begins, so
            // an upload that has started runs to the end.
            Worker.CancelAsync();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Returning here leaves e.Result null, so the completed handler exits without changing
            // any status.
            if (Worker.CancellationPending) return;

            // An argument that is not an UploadEntity also leaves e.Result null.
            var upload = e.Argument as UploadEntity;
            if (upload != null)
            {
                if (File.Exists(upload.SourceFilePath))
                {
                    Info($"Uploading : {upload.SourceFilePath}");
                    EntityId sourceFileId = null;
                    Stream sourceStream = null;
                    try
                    {
                        sourceStream = new FileStream(upload.SourceFilePath, FileMode.Open, FileAccess.Read);

                        // Blocking on .Result keeps the stream open until creation finishes. A
                        // failed task throws here, and the catch leaves sourceFileId null.
                        sourceFileId = ContentService.Create(
                            SpaceEntityMixin.PrivateId,
                            PartitionEntityMixin.DefaultPartitionId,
                            new ContentCreationData(ContentCreationAction.CreateFile, this)
                                {
                                    ContentStream = sourceStream,
                                    Name = Path.GetFileName(upload.SourceFilePath),
                                    UploadId = upload.Id,
                                    ParentContentId = new EntityId(upload.ParentId),
                                }).Result.Data.Id;
                    }
                    catch (Exception exception)
                    {
                        Error($"Upload error reported by uploader[{Name}]");
                        Error($"File : {upload.SourceFilePath}");
                        Error(exception);
                    }
                    finally
                    {
                        sourceStream?.Dispose();
                        Info($"Upload finish : {upload.SourceFilePath}");
                        // Runs after success or a caught exception, so every upload whose file
                        // exists gets a result. A null id becomes Failed.
                        e.Result = new UploadResult(upload, sourceFileId);
                    }
                }
                else
                {
                    // A missing source file is reported as Failed without touching the content
                    // service.
                    e.Result = new UploadResult(upload, null);
                }
            }
        }

        private class UploadResult
        {
            public UploadResult(UploadEntity model, EntityId sourceFileId)
            {
                Model = model;
                Model.ContentId = sourceFileId.AsInt64();
                // The upload is Completed only when an id came back and IsValid is true. Otherwise
                // it is Failed.
                Status = sourceFileId != null && sourceFileId.IsValid ? UploadStatus.Completed : UploadStatus.Failed;
            }

            public UploadEntity Model { get; }

            public UploadStatus Status { get; }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress whose user state is not an EntityId is dropped.
            var uploadId = e.UserState as EntityId;
            if (uploadId == null) return;

            Context.ReportProgress(uploadId, e.ProgressPercentage);
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws if DoWork itself threw. The catch below logs that
                // instead of letting it escape the event handler.
                var result = (UploadResult)e.Result;

                if (result == null) return;

                Context.ChangeUploadStatus(result.Model.Id, result.Status);
            }
            catch (Exception exception)
            {
                Error(exception);
            }
        }
    }
}
