/*
 * Upgrade contract built on callbacks. CheckUpgrade returns a status and passes a flag with an
 * UpgradeEntity; Upgrade reports progress as a double before completing.
 */
using System;
using Braletor.JalneBex.Goujianwu.Core.Entities;
using Braletor.JalneBex.Goujianwu.Services.Entities.Response;

namespace Braletor.JalneBex.Goujianwu.Services.Interfaces
{
    public interface IGoujianwuUpgrade
    {
        #region Public Methods ...
        UpgradeStatus CheckUpgrade(Action<bool, UpgradeEntity> handleVersion);
        void Ignore(Action complete);
        void Upgrade(Action<double> reportProgress, Action complete);
        #endregion
    }
}
