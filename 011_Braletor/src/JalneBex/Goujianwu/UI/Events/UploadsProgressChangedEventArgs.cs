/*
 * Batches progress updates for many uploads into one event; each entry pairs an upload Id with its
 * uploaded byte count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    public class UploadsProgressChangedEventArgs : EventArgs
    {
        public UploadsProgressChangedEventArgs(IList<UploadProgressChangedInfo> changeList)
        {
            // ReadOnlyCollection wraps the given list without copying it, so later changes to that
            // list show through, and a null list throws ArgumentNullException.
            ChangeList = new ReadOnlyCollection<UploadProgressChangedInfo>(changeList);
        }

        public ReadOnlyCollection<UploadProgressChangedInfo> ChangeList { get; }

        public class UploadProgressChangedInfo
        {
            public UploadProgressChangedInfo(string id, int bytesUploaded)
            {
                Id = id;
                BytesUploaded = bytesUploaded;
            }

            public int BytesUploaded { get; }

            public string Id { get; }
        }
    }
}
