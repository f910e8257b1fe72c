/*
 * Records the physical path of the item a reveal run opened.
 */
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class FavoriteRevealExecutionData : ExecutionData
    {
        #region Properties

        public string ItemPath { get; set; }
        #endregion
    }
}
