/*
 * Hands handlers an array of UploadItemModel; the array reference is stored as given, not copied.
 */
using System;
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class NewUploadsEventArgs : EventArgs
    {
        public NewUploadsEventArgs(UploadItemModel[] uploads)
        {
            Uploads = uploads;
        }

        public UploadItemModel[] Uploads { get; }
    }
}
