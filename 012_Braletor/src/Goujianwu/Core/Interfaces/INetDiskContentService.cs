/*
 * Shares a set of content ids from the net disk and returns a link with its expiry in a
 * ResultWrapper.
 */
using Braletor.Goujianwu.Core.Entities.NetDisk;
using Braletor.Goujianwu.Tools.Basic;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface INetDiskContentService
    {
        Task<ResultWrapper<INetDiskContentSharingInfo>> Share(IEnumerable<EntityId> contentIds);
    }
}
