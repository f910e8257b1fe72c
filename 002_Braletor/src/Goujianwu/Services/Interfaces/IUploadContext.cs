using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Interfaces
{
    /// <summary>
    /// Callback surface through which an uploader reports status changes and progress.
    /// </summary>
    interface IUploadContext
    {
        /// <summary>
        /// Takes the previous status, so the receiver can tell which transition occurred.
        /// </summary>
        void ChangeUploadStatus(EntityId uploadId, UploadStatus oldStatus);

        /// <summary>
        /// Progress is passed as an int byte count.
        /// </summary>
        void ReportProgress(EntityId uploadId, int uploadedBytes);
    }
}
