using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    /// <summary>
    /// The byte count is the running total sent so far, not the size of the latest chunk.
    /// </summary>
    public class UploadProgressChangedEventArgs : UploadEventArgs
    {
        internal UploadProgressChangedEventArgs(UploadItemModel model, int bytesUploaded) : base(model)
        {
            BytesUploaded = bytesUploaded;
        }

        internal int BytesUploaded { get; }
    }
}
