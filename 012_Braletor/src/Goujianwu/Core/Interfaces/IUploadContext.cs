/*
 * Callbacks an upload reports into, keyed by upload id: a status change together with the previous
 * status, and the count of uploaded bytes.
 */
using Braletor.Goujianwu.Core.Entities.Upload;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IUploadContext
	{
		void ChangeUploadStatus(EntityId uploadId, UploadStatus oldStatus);

		void ReportProgress(EntityId uploadId, int uploadedBytes);
	}
}
