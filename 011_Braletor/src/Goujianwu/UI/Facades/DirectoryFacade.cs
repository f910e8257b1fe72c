using System.Collections.ObjectModel;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    /// <summary>
    /// A directory as a folder browser shows it: its items once listed (ItemsInitialized), and whether its
    /// name is being edited (a new folder).
    /// </summary>
    public class DirectoryFacade : FileSystemItemFacade
    {
        private bool _isEditing;
        private ObservableCollection<FileSystemItemFacade> _items = new ObservableCollection<FileSystemItemFacade>();

        public DirectoryFacade(DirectoryItem directory, IFileSystem fileSystem) : base(directory, fileSystem)
        {
        }

        public DirectoryItem Directory => (DirectoryItem)Model;

        public bool IsEditing
        {
            get => _isEditing;
            set
            {
                _isEditing = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<FileSystemItemFacade> Items
        {
            get => _items;
            set
            {
                _items = value;
                ItemsInitialized = true;
                OnPropertyChanged();
            }
        }

        public bool ItemsInitialized { get; private set; }
    }
}
