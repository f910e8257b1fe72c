/*
 * Event payloads for upload activity. The single-upload arguments carry the UploadEntity itself.
 * The batch arguments carry small records keyed by string id, so one event can report status or
 * progress for many uploads. All values are set in constructors and exposed through getter-only
 * properties.
 */
using Braletor.Goujianwu.Core.Entities.Upload;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Braletor.Goujianwu.UI.Events {
    /// <summary>
    /// The constructor is protected, so instances come only from subclasses, which add what changed
    /// about the entity.
    /// </summary>
    public abstract class UploadEventArgs : EventArgs {
        protected UploadEventArgs(UploadEntity model) {
            Model = model;
        }
        public UploadEntity Model { get; }
    }

    /// <summary>
    /// Holds the caller's array itself, not a copy, so later writes to it show through Uploads.
    /// </summary>
    public class NewUploadsEventArgs : EventArgs {
        public NewUploadsEventArgs(UploadEntity[] uploads) {
            Uploads = uploads;
        }
        public UploadEntity[] Uploads { get; }
    }

    public class UploadsStatusChangedEventArgs : EventArgs {
        public class UploadStatusChangedInfo {
            public UploadStatusChangedInfo(string id, UploadStatus newStatus, UploadStatus oldStatus) {
                Id = id;
                NewStatus = newStatus;
                OldStatus = oldStatus;
            }
            public string Id { get; }
            public UploadStatus NewStatus { get; }
            public UploadStatus OldStatus { get; }
        }

        /// <summary>
        /// ReadOnlyCollection wraps changeList without copying it, so handlers cannot add or remove
        /// entries, but later changes the sender makes stay visible; a null list throws
        /// ArgumentNullException.
        /// </summary>
        public UploadsStatusChangedEventArgs(IList<UploadStatusChangedInfo> changeList) {
            ChangeList = new ReadOnlyCollection<UploadStatusChangedInfo>(changeList);
        }
        public ReadOnlyCollection<UploadStatusChangedInfo> ChangeList { get; }
    }

    public class UploadsProgressChangedEventArgs : EventArgs {
        public class UploadProgressChangedInfo {
            public UploadProgressChangedInfo(string id, int bytesUploaded) {
                Id = id;
                BytesUploaded = bytesUploaded;
            }
            public int BytesUploaded { get; }
            public string Id { get; }
        }

        public UploadsProgressChangedEventArgs(IList<UploadProgressChangedInfo> changeList) {
            ChangeList = new ReadOnlyCollection<UploadProgressChangedInfo>(changeList);
        }

        public ReadOnlyCollection<UploadProgressChangedInfo> ChangeList { get; }
    }

    /// <summary>
    /// Single-upload form that carries the entity and both statuses, so handlers can compare them
    /// without looking anything up by id.
    /// </summary>
    public class UploadStatusChangedEventArgs : UploadEventArgs {
        public UploadStatusChangedEventArgs(UploadEntity model, UploadStatus newStatus, UploadStatus oldStatus) : base(model) {
            NewStatus = newStatus;
            OldStatus = oldStatus;
        }
        public UploadStatus NewStatus { get; }
        public UploadStatus OldStatus { get; }
    }
}
