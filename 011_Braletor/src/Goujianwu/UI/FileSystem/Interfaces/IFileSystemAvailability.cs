using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// Whether an operation is open to the given items. The result tells whether the check itself
    /// ran; its data is the answer.
    /// </summary>
    public interface IFileSystemAvailability
    {
        Task<ResultWrapper<bool>> CanDelete(FileSystemItem[] items);
    }
}
