using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// Supplies the operations (buttons, menu entries) one part of a file-system view shows for
    /// the state of its context. Null or an empty array means none.
    /// </summary>
    public interface IOperationService
    {
        Task<OperationEntity[]> GetOperations(IFileSystemContext context);

        /// <summary>
        /// Raised when the operations would come out differently, so the view asks again.
        /// </summary>
        event EventHandler RefreshRequired;
    }
}
