using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// Walking a file-system tree: its root, the ancestors of an item and the items of a
    /// directory.
    /// </summary>
    public interface IFileBrowser
    {
        /// <summary>
        /// Without recursive, the direct parent; with it, the whole ancestor chain, root first.
        /// </summary>
        Task<ResultWrapper<DirectoryItem[]>> GetParent(FileSystemItem item, bool recursive = false);

        Task<ResultWrapper<DirectoryItem>> GetRootDirectory();

        Task<ResultWrapper<FileSystemItemCollectionEntity>> ListItems(DirectoryItem directory, ListItemOptions options);
    }
}
