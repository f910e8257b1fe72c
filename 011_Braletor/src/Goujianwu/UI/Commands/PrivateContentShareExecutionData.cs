using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Records the item a share command shared.
    /// </summary>
    internal class PrivateContentShareExecutionData : ExecutionData
    {
        public FileSystemItem Item { get; set; }
    }
}
