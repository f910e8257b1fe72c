/*
 * Declares managing spaces: create from SpaceCreationData, alter through an AlterEntity, delete by
 * id, list all and look up one. All of these are asynchronous with ResultWrapper results.
 * CurrentSpace is held on the service instance, and any caller can set it.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Tools.Basic;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface ISpaceService
    {
        SpaceEntity CurrentSpace { get; set; }

        Task<ResultWrapper> Alter(AlterEntity<SpaceEntity> alter);

        Task<ResultWrapper> Create(SpaceCreationData creation);

        Task<ResultWrapper> Delete(EntityId spaceId);

        Task<ResultWrapper<IEnumerable<SpaceEntity>>> ListAll();

        Task<ResultWrapper<SpaceEntity>> Lookup(EntityId spaceId);
    }
}
