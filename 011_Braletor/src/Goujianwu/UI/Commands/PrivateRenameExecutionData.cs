/*
 * Carries the outcome of a private-content rename, namely the renamed item and its name before and
 * after, for whatever reads execution data later.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    #region Data

    internal class PrivateRenameExecutionData : ExecutionData
    {
        public FileSystemItem Item { get; set; }
        public string NewName { get; set; }
        public string OldName { get; set; }
    }

    #endregion
}
