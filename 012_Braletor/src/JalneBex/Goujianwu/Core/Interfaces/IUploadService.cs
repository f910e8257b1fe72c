/*
 * Uploads a local family file and checks the processing status of a batch of uploaded files.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business.Family;
using Braletor.JalneBex.Goujianwu.Core.Entities.Internal;
using System.Collections.Generic;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IUploadService : IService
    {
        List<SourceFileProcessEntity> CheckRfaStatus(List<RfaFileEntity> rfaFiles);
        RfaFileEntity UploadRfa(RfaLocalFileEntity file);
    }
}
