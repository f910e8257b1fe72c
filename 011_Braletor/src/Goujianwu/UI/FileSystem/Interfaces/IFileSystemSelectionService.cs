using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// Keeps the selection of a file-system view and decides which items may be selected and when
    /// a new selection replaces the old one.
    /// </summary>
    public interface IFileSystemSelectionService
    {
        Task<bool> CanSelect(FileSystemItem item);

        Task ClearSelection();

        Task Deselect(FileSystemItem item, IFileSystemContext context);

        FileSystemItem[] GetSelectedItems();

        /// <summary>
        /// Selects the item; isAdding asks to keep what is selected already (e.g. Ctrl+click).
        /// Gives false when the item may not be selected.
        /// </summary>
        Task<bool> Select(FileSystemItem item, bool isAdding, IFileSystemContext context);

        Task<bool> ShouldClearSelection(ListItemOptions newOptions, ListItemOptions oldOptions, bool isAdding, IFileSystemContext context);

        event EventHandler SelectionChanged;
    }
}
