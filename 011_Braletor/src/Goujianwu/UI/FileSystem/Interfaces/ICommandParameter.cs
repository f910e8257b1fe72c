using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.FileSystem.Interfaces
{
    /// <summary>
    /// A command parameter naming one item and the view it is shown in, for commands run on an
    /// item rather than on the selection.
    /// </summary>
    public interface ICommandParameter
    {
        IFileSystemContext Context { get; }

        FileSystemItem Item { get; }
    }
}
