/*
 * Batches status transitions for many uploads into one event; each UploadStatusChangedInfo records
 * an upload Id with its new and old UploadStatus.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class UploadsStatusChangedEventArgs : EventArgs
    {
        public UploadsStatusChangedEventArgs(IList<UploadStatusChangedInfo> changeList)
        {
            // The list is wrapped, not copied: handlers cannot modify it through ChangeList, but
            // the caller's own list can still change underneath, and null throws
            // ArgumentNullException.
            ChangeList = new ReadOnlyCollection<UploadStatusChangedInfo>(changeList);
        }

        public ReadOnlyCollection<UploadStatusChangedInfo> ChangeList { get; }

        public class UploadStatusChangedInfo
        {
            public UploadStatusChangedInfo(string id, UploadStatus newStatus, UploadStatus oldStatus)
            {
                Id = id;
                NewStatus = newStatus;
                OldStatus = oldStatus;
            }

            public string Id { get; }

            public UploadStatus NewStatus { get; }

            public UploadStatus OldStatus { get; }
        }
    }
}
