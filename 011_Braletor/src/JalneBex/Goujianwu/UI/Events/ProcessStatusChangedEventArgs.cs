using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.UI.Models;

namespace Braletor.JalneBex.Goujianwu.UI.Events
{
    /// <summary>
    /// Reports a processing-stage transition for one upload, giving both the new and the previous
    /// stage.
    /// </summary>
    public class ProcessStatusChangedEventArgs : UploadEventArgs
    {
        public ProcessStatusChangedEventArgs(UploadItemModel model, ProcessStatus newStatus, ProcessStatus oldStatus) :
            base(model)
        {
            NewStatus = newStatus;
            OldStatus = oldStatus;
        }


        public ProcessStatus NewStatus { get; }

        public ProcessStatus OldStatus { get; }
    }
}
