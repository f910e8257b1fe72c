/*
 * Two contracts: one receives filtration criteria of type T; the other decides asynchronously
 * whether a file system item is allowed.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Interfaces
{
    public interface IFileSystemFiltrationCriteriaEditor<in T>
    {
        void SetCriteria(T criteria);
    }

    public interface IFileSystemItemFilter
    {
        Task<bool> AllowItem(FileSystemItem item);
    }
}
