using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Interfaces
{
    interface IUploader
    {
        bool IsBusy { get; }

        void SetName(string name);

        void Start(UploadEntity upload);

        void Stop();
    }
}
