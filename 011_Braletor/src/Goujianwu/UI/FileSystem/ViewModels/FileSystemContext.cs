/*
 * Holds the view state and reloads it through the private List method. ChangeDirectory,
 * FilterByFileType and RefreshFileSystem each build a new options object from the current one with
 * one change, and List stores it, clears the selection and asks the store for items. Selection
 * calls go to the selection service with this context as argument, and its SelectionChanged event
 * is relayed as a SelectedItems change. A store Reset reopens the root.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.FileSystem.ViewModels
{
    /// <summary>
    /// The state of one file-system view over a store: the directory shown, the options of its
    /// listing, the listed items (each with the shown directory as Parent) and the selection,
    /// kept by a selection service. Every listing starts with no selection.
    /// </summary>
    public class FileSystemContext : LogObject, IFileSystemContext, INotifyPropertyChanged
    {
        private DirectoryItem _currentDirectory;
        private bool _isLoading;
        private bool _isSelecting;
        /// <summary>
        /// Starts as an empty array rather than null, because RemoveItems and UpdateItem enumerate
        /// Items without a null check.
        /// </summary>
        private FileSystemItem[] _items = new FileSystemItem[0];
        private ListItemOptions _options = new ListItemOptions();
        private int _totalCount;
        private IFileSystemViewService _viewService;

        public FileSystemContext(IFileSystem fileSystem, IFileSystemSelectionService selectionService = null,
            IFileSystemViewService viewService = null)
        {
            FileSystem = fileSystem;
            // When no selection service is passed, a default one is created, so SelectionService
            // is never null.
            SelectionService = selectionService ?? new BaseFileSystemSelectionService();
            _viewService = viewService;
            // SelectedItems has no setter; this relay is its only change notification.
            SelectionService.SelectionChanged += (sender, e) => OnPropertyChanged(nameof(SelectedItems));
            // Exceptions are caught inside this async lambda and passed to Error, since they could
            // not reach the code that raised Reset.
            FileSystem.Reset += async (sender, e) =>
            {
                try
                {
                    await OpenRootDirectory();
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DirectoryItem CurrentDirectory
        {
            get => _currentDirectory;
            private set
            {
                _currentDirectory = value;
                OnPropertyChanged();
            }
        }

        public IFileSystem FileSystem { get; }

        /// <summary>
        /// A null FileType and zero both mean no file-type filter; for example, FileType 3 makes
        /// this true.
        /// </summary>
        public bool IsInFileTypeMode => (_options.FileType ?? 0) != 0;

        public bool IsInSearchMode => !string.IsNullOrWhiteSpace(_options.Pattern);

        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set by the view while a selection gesture is going on.
        /// </summary>
        public bool IsSelecting
        {
            get => _isSelecting;
            set
            {
                _isSelecting = value;
                OnPropertyChanged();
            }
        }

        public FileSystemItem[] Items
        {
            get => _items;
            private set
            {
                _items = value;
                OnPropertyChanged();
            }
        }

        public FileSystemItem[] SelectedItems => SelectionService.GetSelectedItems();

        public IFileSystemSelectionService SelectionService { get; }

        public int TotalCount
        {
            get => _totalCount;
            private set
            {
                _totalCount = value;
                OnPropertyChanged();
            }
        }

        public Task ChangeDirectory(DirectoryItem directory)
        {
            CurrentDirectory = directory;
            // The new PageItem keeps only the old page capacity and drops the old page's other
            // fields. With no page set yet, the capacity comes from a default PageItem.
            return List(CopyOptions(options => options.Page = new PageItem
            {
                PageCapacity = _options.Page?.PageCapacity ?? new PageItem().PageCapacity
            }));
        }

        public Task Deselect(FileSystemItem item)
        {
            return SelectionService.Deselect(item, this);
        }

        public Task FilterByFileType(int? fileType)
        {
            return List(CopyOptions(options => options.FileType = fileType));
        }

        public DirectoryItem GetCurrentDirectory()
        {
            return CurrentDirectory;
        }

        public FileSystemStatus GetCurrentStatus()
        {
            // File-type filtering takes precedence when both a file type and a search pattern are
            // set.
            if (IsInFileTypeMode)
            {
                return FileSystemStatus.FileTypeFiltering;
            }

            return IsInSearchMode ? FileSystemStatus.Searching : FileSystemStatus.Normal;
        }

        public IFileSystem GetFileSystem()
        {
            return FileSystem;
        }

        public FileSystemItem[] GetItems()
        {
            return Items;
        }

        public int GetItemsTotalCount()
        {
            return TotalCount;
        }

        public ListItemOptions GetOptions()
        {
            return _options;
        }

        public string GetSearchKeyword()
        {
            return _options.Pattern;
        }

        public FileSystemItem[] GetSelectedItems()
        {
            return SelectedItems;
        }

        public IFileSystemViewService GetViewService()
        {
            // Resolved from the container on the first call when none was passed to the
            // constructor, then cached.
            return _viewService ?? (_viewService = Container.GetService<IFileSystemViewService>());
        }

        /// <summary>
        /// Shows the root directory of the store; nothing changes when the root cannot be read.
        /// </summary>
        public async Task OpenRootDirectory()
        {
            var root = await FileSystem.GetRootDirectory();
            // A failed result, or a successful one with no data, leaves the current directory and
            // listing unchanged.
            if (root.Ok() && root.Data != null)
            {
                await ChangeDirectory(root.Data);
            }
        }

        public Task RefreshFileSystem()
        {
            return List(CopyOptions(options => { }));
        }

        public void RemoveItems(FileSystemItem[] items)
        {
            if (items == null || items.Length == 0)
            {
                return;
            }

            // Items are matched by Id, not by reference. With Items {A,B,C} and items {B,D},
            // remaining is {A,C} and removedCount is 1, so TotalCount drops by 1 although two
            // items were passed.
            var remaining = Items.Where(item => items.All(removed => removed.Id != item.Id)).ToArray();
            var removedCount = Items.Length - remaining.Length;
            Items = remaining;
            // Clamped so that TotalCount cannot go below zero.
            TotalCount = Math.Max(0, TotalCount - removedCount);
            foreach (var item in items)
            {
                SelectionService.Deselect(item, this);
            }
        }

        public async Task RunWithLoading(Func<Task> action)
        {
            // The finally block resets IsLoading even when the action throws, and the exception
            // still reaches the caller.
            IsLoading = true;
            try
            {
                await action();
            }
            finally
            {
                IsLoading = false;
            }
        }

        public Task<bool> Select(FileSystemItem item, bool isAdding)
        {
            return SelectionService.Select(item, isAdding, this);
        }

        public void SetSearchKeyword(string keyword)
        {
            // Changes the current options in place without listing. CopyOptions carries the
            // pattern into the next listing.
            _options.Pattern = keyword;
            OnPropertyChanged(nameof(IsInSearchMode));
        }

        public void UpdateItem(FileSystemItem item, string propertyName, object value)
        {
            if (item == null)
            {
                return;
            }

            // The caller's item may be a different object with the same Id as the listed one, so
            // both are updated; Distinct keeps a single target when they are the same object.
            var listed = Items.FirstOrDefault(candidate => candidate.Id == item.Id);
            foreach (var target in new[] {item, listed}.Where(target => target != null).Distinct())
            {
                // The property is set by reflection; an unknown name makes GetProperty return null
                // and skips the update.
                target.GetType().GetProperty(propertyName)?.SetValue(target, value);
            }

            // Raised even though the array is unchanged, so that bindings re-read the items.
            OnPropertyChanged(nameof(Items));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private ListItemOptions CopyOptions(Action<ListItemOptions> change)
        {
            // A new object is built so that the change does not touch _options. The selection
            // service compares options by reference (ShouldClearSelection), so each listing counts
            // as a new one.
            var options = new ListItemOptions
            {
                CategoryId = _options.CategoryId,
                EndTime = _options.EndTime,
                FileType = _options.FileType,
                Page = _options.Page,
                Pattern = _options.Pattern,
                StartTime = _options.StartTime
            };
            change(options);
            return options;
        }

        /// <summary>
        /// Lists the current directory with the options; a failed listing shows no items.
        /// </summary>
        private async Task List(ListItemOptions options)
        {
            // The options are stored before the awaits, so GetOptions and the mode flags reflect
            // them while loading.
            _options = options;
            OnPropertyChanged(nameof(IsInSearchMode));
            OnPropertyChanged(nameof(IsInFileTypeMode));
            // The selection is cleared before the store is queried, so no item from the previous
            // listing stays selected.
            await SelectionService.ClearSelection();
            var result = await FileSystem.ListItems(CurrentDirectory, options);
            if (result.Ok() && result.Data != null)
            {
                foreach (var item in result.Data.Items)
                {
                    item.Parent = CurrentDirectory;
                }

                Items = result.Data.Items;
                TotalCount = result.Data.TotalCount;
            }
            else
            {
                // A failed listing still keeps the new options, so the search and file-type modes
                // show what was asked for even with no items.
                Items = new FileSystemItem[0];
                TotalCount = 0;
            }
        }
    }
}
