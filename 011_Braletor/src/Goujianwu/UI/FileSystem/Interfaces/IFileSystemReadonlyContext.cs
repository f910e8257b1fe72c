using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// What a file-system view shows, for readers that change nothing.
    /// </summary>
    public interface IFileSystemReadonlyContext
    {
        /// <summary>
        /// The selected items, in the order they were selected; empty when nothing is.
        /// </summary>
        FileSystemItem[] GetSelectedItems();
    }
}
