using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Interfaces
{
    interface IUploader
    {
        bool IsBusy { get; }

        void SetName(string name);

        /// <summary>
        /// Uploads into the private space and reports to the context of the service that dispatched it.
        /// </summary>
        void Start(UploadEntity upload, IUploadContext context);

        void Stop();
    }
}
