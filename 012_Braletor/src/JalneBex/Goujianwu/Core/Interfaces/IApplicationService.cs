/*
 * Service contract whose single operation checks for an available upgrade.
 */
using Braletor.JalneBex.Goujianwu.Core.Entities.Business;

namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IApplicationService : IService
    {
        UpgradeEntity CheckUpgrade();
    }
}
