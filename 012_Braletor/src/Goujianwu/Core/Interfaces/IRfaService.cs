/*
 * Declares fetching family files and their details for IContent items: downloading, reading
 * details, listing family type names and reading parameter groups. Detail and parameter-group
 * lookups each come in two shapes, one taking an IContent and one taking raw ids.
 */
using Braletor.Goujianwu.Core.Entities.Business.Detail;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRfaService
    {
        /// <summary>
        /// This overload wraps a string result, while the overload below takes filePath and wraps
        /// no value. In both, version, triggerRegion and triggerContext default to null.
        /// </summary>
        Task<ResultWrapper<string>> DownloadFamily(IContent content, IProgress progressReporter, string version = null, string triggerRegion = null, string triggerContext = null);

        Task<ResultWrapper> DownloadFamily(IContent content, string filePath, IProgress progressReporter, string version = null,
            string triggerRegion = null, string triggerContext = null);

        /// <summary>
        /// The content is located by space, partition and content ids together. Here triggerRegion
        /// and triggerContext have no defaults and must be passed, if only as null.
        /// </summary>
        Task<ResultWrapper<IDetailedContent>> GetContentDetail(
            EntityId spaceId,
            EntityId partitionId,
            EntityId contentId,
            string triggerRegion,
            string triggerContext);

        Task<ResultWrapper<IDetailedContent>> GetContentDetail(IContent content, string triggerRegion, string triggerContext);

        Task<ResultWrapper<string[]>> GetFamilyTypes(IContent content);

        Task<ResultWrapper<RfaParameterGroupEntity[]>> GetParameterGroups(IContent content, string familyTypeName);

        Task<ResultWrapper<RfaParameterGroupEntity[]>> GetParameterGroups(EntityId rfaId, string familyTypeName);
    }
}
