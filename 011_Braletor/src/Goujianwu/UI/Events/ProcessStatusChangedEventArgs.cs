/*
 * Reports a process-status transition for one upload, pairing the new and old ProcessStatus with
 * the UploadEntity handed to the base class.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Upload;

namespace Braletor.Goujianwu.UI.Events
{
    public class ProcessStatusChangedEventArgs : UploadEventArgs
    {
        public ProcessStatusChangedEventArgs(UploadEntity model, ProcessStatus newStatus, ProcessStatus oldStatus) :
            base(model)
        {
            NewStatus = newStatus;
            OldStatus = oldStatus;
        }


        public ProcessStatus NewStatus { get; }

        public ProcessStatus OldStatus { get; }
    }
}
