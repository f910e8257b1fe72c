/*
 * Reports one upload's status transition, holding the new and old UploadStatus next to the
 * UploadItemModel kept by UploadEventArgs, so handlers can react to specific transitions.
 */
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class UploadStatusChangedEventArgs : UploadEventArgs
    {
        public UploadStatusChangedEventArgs(UploadItemModel model, UploadStatus newStatus, UploadStatus oldStatus)
            : base(model)
        {
            NewStatus = newStatus;
            OldStatus = oldStatus;
        }

        public UploadStatus NewStatus { get; }

        public UploadStatus OldStatus { get; }
    }
}
