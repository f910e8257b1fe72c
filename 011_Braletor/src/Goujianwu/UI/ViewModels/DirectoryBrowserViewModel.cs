/*
 * Drives a folder-picker tree. It loads the root folder from the injected file system, tracks the
 * current folder, and lets the user navigate, list subfolders and create a new folder. Tree clicks
 * reach ChangeDirectory through two commands; it checks that the folder exists and can be read
 * before switching CurrentDirectory and, on a first visit, filling that folder's Items with its
 * subfolders. Creating a folder puts a placeholder row at the top of the current folder and lets
 * the user name it. On commit the placeholder is replaced by the folder the file system made, and
 * on failure or cancel it is removed. Editing state is spread over EditingDirectory, the
 * placeholder's own flag and the dialog view, so the setters depend on the order in which the code
 * calls them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Facades;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Views;
using MahApps.Metro.Specialized.Controls;

namespace Braletor.Goujianwu.UI.ViewModels
{
    internal class DirectoryBrowserViewModel : BaseViewModel
    {
        /// <summary>
        /// The folder whose contents are shown; setting it through the property also drops any
        /// unfinished new-folder row.
        /// </summary>
        private DirectoryFacade _currentDirectory;
        private DirectoryItem _currentDirectoryItem;
        /// <summary>
        /// Placeholder facade for a folder being named; null when no new-folder edit is in
        /// progress.
        /// </summary>
        private DirectoryFacade _editingDirectory;
        /// <summary>
        /// Top-level list bound to the tree; Initialize fills it with the single current folder.
        /// </summary>
        private List<FileSystemItemFacade> _items;
        private DirectoryFacade _rootDirectory;

        public override string Name { get; } = "DirectoryBrowserViewModel";

        public DirectoryBrowserViewModel(IFileSystem fileSystem)
        {
            FileSystem = fileSystem;
            // Initialize is async void, so the constructor returns once the commands are built,
            // before the root folder has loaded.
            Initialize();
        }

        public ICommand CancelNameCommand { get; private set; }

        public ICommand CommitNameCommand { get; private set; }

        public DirectoryFacade CurrentDirectory
        {
            get => _currentDirectory;
            set
            {
                // Runs before the field changes because CancelEditing removes the placeholder from
                // CurrentDirectory.Items, which must still be the folder the row was added to.
                CancelEditing();

                _currentDirectory = value;
                OnPropertyChanged(nameof(CurrentDirectory));

                // Keeps the selected item and the dialog's SelectedDirectory in step with the new
                // folder, then rechecks MakeDirectoryCommand since cancelling may have re-enabled
                // it.
                CurrentDirectoryItem = _currentDirectory.Directory;
                RaiseCanExecuteChanged(MakeDirectoryCommand);
            }
        }

        public DirectoryItem CurrentDirectoryItem
        {
            get => _currentDirectoryItem;
            set
            {
                _currentDirectoryItem = value;

                ((DirectoryBrowserDialog)View).SelectedDirectory = value;

                OnPropertyChanged(nameof(CurrentDirectoryItem));
            }
        }

        public string EditingName
        {
            get => EditingDirectory?.Name;
            set
            {
                // Ignored outside an edit, so the getter stays null and CommitNameCommand stays
                // disabled; StartEditing assigns EditingDirectory first so that this check passes.
                if (!IsEditing)
                {
                    return;
                }

                EditingDirectory.Name = value;
                // CommitNameCommand needs a name that is not null, empty or whitespace, so each
                // change re-evaluates it.
                RaiseCanExecuteChanged(CommitNameCommand);
                OnPropertyChanged(nameof(EditingName));
            }
        }

        public ICommand GetChildrenCommand { get; private set; }

        public List<FileSystemItemFacade> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public ICommand MakeDirectoryCommand { get; private set; }

        public DirectoryFacade RootDirectory
        {
            get => _rootDirectory;
            set
            {
                _rootDirectory = value;
                OnPropertyChanged(nameof(RootDirectory));
            }
        }

        public ICommand SelectDirectoryCommand { get; private set; }

        private DirectoryFacade EditingDirectory
        {
            get => _editingDirectory;
            set
            {
                _editingDirectory = value;

                // Only switches editing on; assigning null leaves every flag as it is, so callers
                // clear IsEditing before dropping the placeholder.
                if (_editingDirectory != null)
                {
                    IsEditing = true;
                }
            }
        }

        private IFileSystem FileSystem { get; }

        private bool IsEditing
        {
            // Reads the placeholder's own flag, so it is false whenever there is no placeholder.
            get => EditingDirectory?.IsEditing ?? false;
            set
            {
                // Writes through EditingDirectory, so this setter is only used while a placeholder
                // exists.
                EditingDirectory.IsEditing = value;
                if (View is DirectoryBrowserDialog view)
                {
                    view.IsEditing = value;
                }
                OnPropertyChanged(nameof(IsEditing));

                // MakeDirectoryCommand is enabled only while not editing, which keeps new-folder
                // rows to one at a time.
                RaiseCanExecuteChanged(MakeDirectoryCommand);
            }
        }

        private void CancelEditing()
        {
            if (EditingDirectory == null)
            {
                return;
            }

            // Cleared while the placeholder is still assigned, because the IsEditing setter writes
            // through it.
            IsEditing = false;
            CurrentDirectory.Items.Remove(EditingDirectory);

            EditingDirectory = null;
        }

        private async void ChangeDirectory(DirectoryFacade directory)
        {
            if (directory == null)
            {
                return;
            }

            // Any result other than Fail counts as passing, both for this existence check and for
            // the read-access check below.
            if ((await FileSystem.Exists(directory.Directory)).Result != Result.Fail)
            {
                if ((await FileSystem.CanAccess(directory.Directory, FileSystemAccess.Read)).Result != Result.Fail)
                {
                    // Switches the view first; the listing is then filled in asynchronously.
                    CurrentDirectory = directory;

                    // A folder is listed only on its first visit; later visits reuse its Items.
                    if (!directory.ItemsInitialized)
                    {
                        RefreshItemsList(directory);
                    }
                }
                else
                {
                    // Access refused: a message box shows the folder Id and the current folder
                    // stays unchanged.
                    MessageBox.Show($"没有该文件夹的访问权限\r\n{directory.Id}");
                }
            }
            else
            {
                MessageBox.Show($"路径不存在\r\n{directory.Id}");
            }
        }

        private void CommitEditing(DirectoryItem directory)
        {
            IsEditing = false;

            // Swaps the placeholder for a facade built from the created DirectoryItem, at the same
            // top position.
            CurrentDirectory.Items.Remove(EditingDirectory);
            CurrentDirectory.Items.Insert(0, FileSystemItemFacade.Create(directory, FileSystem));

            EditingDirectory = null;
        }

        public async void Initialize()
        {
            GetChildrenCommand = new DelegateCommand(
                parameter =>
                {
                    // Uses the tree item's current expansion state: a collapsed item navigates to
                    // the enclosing tree item's folder, or to the root at top level, and an
                    // expanded item navigates to its own folder.
                    if (parameter is TreeViewItem viewItem)
                    {
                        DirectoryFacade viewModel;
                        if (!viewItem.IsExpanded)
                        {
                            var parentItem = viewItem.TryFindParent<TreeViewItem>();
                            viewModel = parentItem != null ? (DirectoryFacade)parentItem.DataContext : RootDirectory;
                        }
                        else
                        {
                            viewModel = (DirectoryFacade)viewItem.DataContext;
                        }

                        ChangeDirectory(viewModel);
                    }
                },
                null
            );

            MakeDirectoryCommand = new DelegateCommand(
                parameter =>
                {
                    StartEditing();
                },
                parameter =>
                {
                    return !IsEditing;
                }
            );

            CancelNameCommand = new DelegateCommand(
                parameter =>
                {
                    CancelEditing();
                },
                null
            );

            CommitNameCommand = new DelegateCommand(
                async parameter =>
                {
                    var editing = EditingDirectory;
                    var target = CurrentDirectory;
                    // The placeholder and the target folder are captured before awaiting, because
                    // the user may switch folder or cancel while the folder is being made.
                    var result = await FileSystem.MakeDirectory(target.Directory, EditingName, null);

                    // Something else finished or replaced the edit while MakeDirectory ran.
                    if (EditingDirectory != editing)
                    {
                        // The row was already finished or dropped meanwhile; a created folder
                        // still goes into the folder it was made in.
                        if (Result.Fail != result.Result)
                        {
                            target.Items.Insert(0, FileSystemItemFacade.Create(result.Data, FileSystem));
                        }
                    }
                    else if (Result.Fail == result.Result)
                    {
                        CancelEditing();
                    }
                    else
                    {
                        CommitEditing(result.Data);
                    }
                },
                parameter =>
                {
                    return !string.IsNullOrWhiteSpace(EditingName);
                }
            );

            SelectDirectoryCommand = new DelegateCommand(
                parameter =>
                {
                    if (parameter is TreeViewItem viewItem)
                    {
                        // Unlike GetChildrenCommand, a click toggles expansion first; clicking an
                        // expanded folder collapses it and so navigates to its parent's folder.
                        viewItem.IsExpanded = !viewItem.IsExpanded;

                        DirectoryFacade viewModel;
                        if (!viewItem.IsExpanded)
                        {
                            var parentItem = viewItem.TryFindParent<TreeViewItem>();
                            viewModel = parentItem != null ? (DirectoryFacade)parentItem.DataContext : RootDirectory;
                        }
                        else
                        {
                            viewModel = (DirectoryFacade)viewItem.DataContext;
                        }

                        ChangeDirectory(viewModel);
                    }
                },
                null
            );

            // Loads the root and makes it current before Items is built, so the tree starts with
            // that folder as its only top-level entry.
            await RefreshRootDirectory();

            Items = new List<FileSystemItemFacade>
            {
                CurrentDirectory
            };
        }

        /// <summary>
        /// ChangeDirectory does not await this; it replaces directory.Items with a new collection
        /// that keeps only DirectoryItem entries, so files are left out.
        /// </summary>
        private async void RefreshItemsList(DirectoryFacade directory)
        {
            var result = await FileSystem.ListItems(directory.Directory, new ListItemOptions());

            if (result.Result != Result.Fail)
            {
                directory.Items = new ObservableCollection<FileSystemItemFacade>(
                    result.Data.Where(item => item is DirectoryItem)
                        .Select(
                            item =>
                            {
                                var facade = FileSystemItemFacade.Create(item, FileSystem);

                                // Each thumbnail is requested at 100 by 100 and assigned when its
                                // task completes, so rows appear before their thumbnails.
                                FileSystem.GenerateThumbnail(item, new System.Windows.Size(100, 100))
                                    .ContinueWith(t => facade.Thumbnail = t.Result.Data);

                                return facade;
                            }
                        ).ToList()
                );
            }
        }

        private async Task RefreshRootDirectory()
        {
            var result = await FileSystem.GetRootDirectory();
            // Requires Success exactly, unlike the Fail checks elsewhere; any other result leaves
            // the root and current folder unset.
            if (result.Result == Result.Success)
            {
                RootDirectory = (DirectoryFacade)FileSystemItemFacade.Create(result.Data, FileSystem);
                CurrentDirectory = RootDirectory;
            }
        }

        private void StartEditing()
        {
            // A fresh Guid-based id marks the placeholder, and assigning it turns editing on so
            // that the EditingName assignment below is accepted.
            EditingDirectory = (DirectoryFacade)FileSystemItemFacade.Create(
                new DirectoryItem(new EntityId(System.Guid.NewGuid().ToString())), FileSystem);
            EditingName = "新建文件夹";

            // Index 0 makes it the top row, the same place where CommitEditing puts the real
            // folder.
            CurrentDirectory.Items.Insert(0, EditingDirectory);
        }
    }
}
