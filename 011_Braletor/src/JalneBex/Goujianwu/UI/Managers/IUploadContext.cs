/*
 * Receives upload-item callbacks: status changes together with the previous status, and progress
 * as uploaded byte counts.
 */
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Managers
{
    internal interface IUploadContext
    {
        void ChangeUploadStatus(UploadItemModel model, UploadStatus oldStatus);
        void ReportProgress(UploadItemModel model, int uploadedBytes);
    }
}
