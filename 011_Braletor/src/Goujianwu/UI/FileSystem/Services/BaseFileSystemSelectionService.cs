using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.Services
{
    /// <summary>
    /// The default selection: any item may be selected; a plain selection replaces the old one,
    /// an adding one (e.g. Ctrl+click) keeps it, unless the listing changed since the old one was
    /// made. Items are told apart by id.
    /// </summary>
    public class BaseFileSystemSelectionService : LogObject, IFileSystemSelectionService
    {
        private IFileSystemContext _context;
        private ListItemOptions _selectionOptions;

        public event EventHandler SelectionChanged;

        /// <summary>
        /// The selected items, in the order they were selected.
        /// </summary>
        protected List<FileSystemItem> Selection { get; } = new List<FileSystemItem>();

        public virtual Task<bool> CanSelect(FileSystemItem item)
        {
            return Task.FromResult(item != null);
        }

        public Task ClearSelection()
        {
            if (Selection.Count > 0)
            {
                Selection.Clear();
                if (_context != null)
                {
                    OnSelectionChanged(null, _context);
                }
            }

            return Task.FromResult(true);
        }

        public Task Deselect(FileSystemItem item, IFileSystemContext context)
        {
            if (item != null && Selection.RemoveAll(selected => selected.Id == item.Id) > 0)
            {
                _context = context;
                OnSelectionChanged(item.Id, context);
            }

            return Task.FromResult(true);
        }

        public FileSystemItem[] GetSelectedItems()
        {
            return Selection.ToArray();
        }

        public async Task<bool> Select(FileSystemItem item, bool isAdding, IFileSystemContext context)
        {
            if (!await CanSelect(item))
            {
                return false;
            }

            var options = context?.GetOptions();
            if (await ShouldClearSelection(options, _selectionOptions, isAdding, context))
            {
                Selection.Clear();
            }

            if (Selection.All(selected => selected.Id != item.Id))
            {
                Selection.Add(item);
            }

            _selectionOptions = options;
            _context = context;
            OnSelectionChanged(item.Id, context);
            return true;
        }

        /// <summary>
        /// The old selection goes when the new one is not adding, or when it was made in another
        /// listing (other options) than the new one.
        /// </summary>
        public virtual Task<bool> ShouldClearSelection(ListItemOptions newOptions, ListItemOptions oldOptions,
            bool isAdding, IFileSystemContext context)
        {
            return Task.FromResult(!isAdding || !ReferenceEquals(newOptions, oldOptions));
        }

        /// <summary>
        /// Called after each change, with the id of the item selected or deselected, or null when
        /// the selection was cleared.
        /// </summary>
        protected virtual void OnSelectionChanged(EntityId id, IFileSystemContext context)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
