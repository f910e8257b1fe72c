using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// One file-system view: the store it browses, the directory it shows, the listing options,
    /// the listed and selected items. Commands and operation services act through it.
    /// </summary>
    public interface IFileSystemContext : IFileSystemReadonlyContext
    {
        /// <summary>
        /// True while a file-type filter (other than All) is set.
        /// </summary>
        bool IsInFileTypeMode { get; }

        /// <summary>
        /// True while a search keyword is set.
        /// </summary>
        bool IsInSearchMode { get; }

        /// <summary>
        /// True while a selection gesture (e.g. a drag over several items) is still going on.
        /// </summary>
        bool IsSelecting { get; }

        /// <summary>
        /// Shows the directory: lists it from the first page with the current keyword and file
        /// type, and drops the selection.
        /// </summary>
        Task ChangeDirectory(DirectoryItem directory);

        Task FilterByFileType(int? fileType);

        DirectoryItem GetCurrentDirectory();

        FileSystemStatus GetCurrentStatus();

        IFileSystem GetFileSystem();

        FileSystemItem[] GetItems();

        /// <summary>
        /// The size of the whole match of the last listing, which may exceed the listed items.
        /// </summary>
        int GetItemsTotalCount();

        ListItemOptions GetOptions();

        string GetSearchKeyword();

        IFileSystemViewService GetViewService();

        /// <summary>
        /// Lists the current directory again with the current options.
        /// </summary>
        Task RefreshFileSystem();

        /// <summary>
        /// Takes the items out of the listing and the selection, without asking the store.
        /// </summary>
        void RemoveItems(FileSystemItem[] items);

        Task RunWithLoading(Func<Task> action);

        /// <summary>
        /// Sets the keyword the next listing searches for; it does not list by itself.
        /// </summary>
        void SetSearchKeyword(string keyword);

        /// <summary>
        /// Sets one property of a listed item, e.g. its Name after a rename, and tells the view.
        /// </summary>
        void UpdateItem(FileSystemItem item, string propertyName, object value);
    }
}
