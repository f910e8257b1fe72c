/*
 * Records the folder path a make-directory run added and its alias.
 */
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class FavoriteMakeDirectoryExecutionData : ExecutionData
    {
        public string Alias { get; set; }
        public string DirectoryPath { get; set; }
    }
}
