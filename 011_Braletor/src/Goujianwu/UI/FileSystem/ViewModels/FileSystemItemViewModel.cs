using System.ComponentModel;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.FileSystem.ViewModels
{
    /// <summary>
    /// One item as a view shows it: the item, the view it is listed in and its thumbnail. As a
    /// command parameter it runs a command on this item alone.
    /// </summary>
    public class FileSystemItemViewModel : INotifyPropertyChanged, ICommandParameter
    {
        private object _thumbnail;

        protected FileSystemItemViewModel(FileSystemItem item, IFileSystemContext context, object thumbnail)
        {
            Item = item;
            Context = context;
            _thumbnail = thumbnail;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IFileSystemContext Context { get; }

        public FileSystemItem Item { get; }

        public string Name => Item?.Name;

        public object Thumbnail
        {
            get => _thumbnail;
            set
            {
                _thumbnail = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Thumbnail)));
            }
        }

        public static FileSystemItemViewModel Create(FileSystemItem item, IFileSystemContext context, object thumbnail)
        {
            return new FileSystemItemViewModel(item, context, thumbnail);
        }
    }
}
