using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// A store shown as a tree of directories and files (private drive, favorite folders, project
    /// contents, recent contents). Results come back in ResultWrapper instead of as thrown errors.
    /// </summary>
    public interface IFileSystem : IFileBrowser, IFileSystemAvailability
    {
        Task<ResultWrapper> Delete(EntityId[] itemIds);

        /// <summary>
        /// Runs a file, which for a family means placing it in the current project.
        /// </summary>
        Task<ResultWrapper> Execute(FileItem file);

        Task<ResultWrapper<DirectoryItem>> MakeDirectory(EntityId parentId, string name);

        Task<ResultWrapper> Rename(FileSystemItem item, string newName);

        Task<ResultWrapper> ViewDetail(FileSystemItem item);

        /// <summary>
        /// Raised when what the store holds changed as a whole (e.g. another user signed in), so
        /// views showing it list it again.
        /// </summary>
        event EventHandler Reset;
    }
}
