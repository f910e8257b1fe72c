/*
 * Wraps one file-system item for a folder browser: a name and a thumbnail the view binds to, each
 * raising a change notice when set, plus the store the item came from. The constructor is
 * protected, so outside code builds facades through Create, which picks a DirectoryFacade for a
 * directory item and this class for anything else.
 */
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    /// <summary>
    /// An item of a file system as a folder browser shows it: its name and thumbnail. Create makes a
    /// DirectoryFacade for a directory.
    /// </summary>
    public class FileSystemItemFacade : ObservableObject, IFacade<FileSystemItem>
    {
        private string _name;
        private ImageSource _thumbnail;

        protected FileSystemItemFacade(FileSystemItem model, IFileSystem fileSystem)
        {
            Model = model;
            FileSystem = fileSystem;
            // Name starts as the model's name, but setting it later changes only this copy, never
            // Model.Name.
            _name = model.Name;
        }

        public IFileSystem FileSystem { get; }

        public EntityId Id => Model.Id;

        public FileSystemItem Model { get; }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        public ImageSource Thumbnail
        {
            get => _thumbnail;
            set
            {
                _thumbnail = value;
                OnPropertyChanged();
            }
        }

        public static FileSystemItemFacade Create(FileSystemItem item, IFileSystem fileSystem)
        {
            return item is DirectoryItem directory ? new DirectoryFacade(directory, fileSystem) : new FileSystemItemFacade(item, fileSystem);
        }
    }
}
