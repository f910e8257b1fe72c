/*
 * Resolves the upload service and the upload context that belong to a space id.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IUploadServiceManager
	{
		IUploadService GetUploadService(EntityId spaceId);

		IUploadContext GetUploadContext(EntityId spaceId);
	}
}
