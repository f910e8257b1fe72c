/*
 * Carries an upload entity and its uploaded byte count; both the constructor and the count are
 * internal to the assembly.
 */
using Braletor.Goujianwu.Core.Entities.Upload;

namespace Braletor.Goujianwu.UI.Events
{
    public class UploadProgressChangedEventArgs : UploadEventArgs
    {
        internal UploadProgressChangedEventArgs(UploadEntity model, int bytesUploaded) : base(model)
        {
            BytesUploaded = bytesUploaded;
        }

        internal int BytesUploaded { get; }
    }
}
