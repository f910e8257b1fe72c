/*
 * Tracks downgrade jobs: Record takes one asynchronously and reports success, IsLocked exposes the
 * lock state, and the Locked, Reported and UnLocked events carry the data involved.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IDowngradeMonitor
    {
        bool IsLocked { get; }

        event EventHandler<IDowngradeData> Locked;
        event EventHandler<IDowngradeData> Reported;
        event EventHandler<IDowngradeData> UnLocked;

        Task<bool> Record(IDowngradeData downgradeData);
    }
}
