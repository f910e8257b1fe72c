/*
 * Hands out the upload service for one of three fixed spaces: private, shared components and
 * shared templates.
 */
using System.Collections.Generic;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services
{
    internal class UploadServiceManager : IUploadServiceManager
    {
        private Dictionary<EntityId, UploadService> _uploadServicesDictionary;

        /// <summary>
        /// Built on first access with one UploadService per space; the same instance serves as both
        /// the upload service and the upload context for its space.
        /// </summary>
        private Dictionary<EntityId, UploadService> UploadServicesDictionary => _uploadServicesDictionary ?? (_uploadServicesDictionary = new Dictionary<EntityId, UploadService>
        {
            {SpaceEntityMixin.PrivateId, new UploadService(SpaceEntityMixin.PrivateId)},
            {SpaceEntityMixin.SharedComponentsSpaceId, new UploadService(SpaceEntityMixin.SharedComponentsSpaceId)},
            {SpaceEntityMixin.SharedTemplatesSpaceId, new UploadService(SpaceEntityMixin.SharedTemplatesSpaceId)}
        });


        public IUploadService GetUploadService(EntityId spaceId)
        {
            // A space id outside the three keys gives null; matching depends on how EntityId
            // defines equality.
            return UploadServicesDictionary.ContainsKey(spaceId) ? UploadServicesDictionary[spaceId] : null;
        }

        public IUploadContext GetUploadContext(EntityId spaceId)
        {
            return UploadServicesDictionary.ContainsKey(spaceId) ? UploadServicesDictionary[spaceId] : null;
        }
    }
}
