/*
 * Records a locate run's outcome: the selected item and the parent directory the view moved to.
 */
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class FavoriteLocateItemExecutionData : ExecutionData
    {
        #region Properties
#pragma warning disable 1591
        public DirectoryItem TargetDirectory { get; set; }
        public FileSystemItem Item { get; set; }
#pragma warning restore 1591
        #endregion
    }
}
