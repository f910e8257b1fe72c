/*
 * A directory entry of a file-system tree; beyond its type it adds nothing to FileSystemItem.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    public class DirectoryItem : FileSystemItem
    {
        public DirectoryItem(EntityId id) : base(id)
        {
        }

        public DirectoryItem(EntityId id, EntityId sourceId) : base(id, sourceId)
        {
        }
    }
}
