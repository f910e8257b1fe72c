/*
 * Four Apply overloads take content in different forms: by space, partition and content ids; as an
 * IContent; as a local FileInfo; or as a LoadedContentEntity. Each overload returns its own result
 * type. Only the first two accept an optional trigger region string.
 */
using System.IO;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IContentApplyService
	{
		Task<ContentApplyData> Apply(EntityId spaceId, EntityId partitionId, EntityId contentId, string triggerRegion = null);

		Task<ContentApplyData> Apply(IContent content, string triggerRegion = null);

		Task<FileApplyData> Apply(FileInfo file);

		Task<LoadedContentApplyData> Apply(LoadedContentEntity content);
	}
}
