/*
 * Async persistence for a single downgrade record: Read returns it, and Write reports success.
 */
using Braletor.Goujianwu.Core.Interfaces.Model;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IDowngradeStorage
    {
        Task<IDowngradeData> Read();

        Task<bool> Write(IDowngradeData downgradeData);
    }
}
