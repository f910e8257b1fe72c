/*
 * Creates a downgrade job for a stored file from a source to a target version number, and looks a
 * job up by id.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IDowngradeService
    {
        Task<IDowngradeData> Create(EntityId storeId, int targetVersion,int sourceVersion,string sourceName);

        Task<IDowngradeData> LookUp(EntityId id);
    }
}
