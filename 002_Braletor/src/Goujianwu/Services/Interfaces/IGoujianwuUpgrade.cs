/*
 * Upgrade workflow: CheckUpgrade returns a status and passes a flag and the upgrade entity to its
 * callback. Ignore and Upgrade act on that result, and the two events report progress and
 * completion.
 */
using System;
using Braletor.Goujianwu.Core.Entities.Business;
using Braletor.Goujianwu.Core.Entities.Upgrade;
using Braletor.Goujianwu.Core.Events;

namespace Braletor.Goujianwu.Services.Interfaces
{
    public interface IGoujianwuUpgrade
    {
        event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        event EventHandler UpgradeCompleted;

        UpgradeStatus CheckUpgrade(Action<bool, UpgradeEntity> handleVersion);

        void Ignore(Action complete);

        void Upgrade();
    }
}
