using System.IO;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    public class FileItem : FileSystemItem
    {
        public FileItem(EntityId id) : base(id)
        {
        }

        public FileItem(EntityId id, EntityId sourceId) : base(id, sourceId)
        {
        }

        /// <summary>
        /// The extension of Name with its dot, e.g. ".rfa" for "Door.rfa"; empty when the name has
        /// none.
        /// </summary>
        public string Extension => Path.GetExtension(Name);

        /// <summary>
        /// The file type code (see FileTypeExtensions.FromValueInt), or null when unknown.
        /// </summary>
        public int? FileType { get; set; }

        public string NameWithoutExtension => Path.GetFileNameWithoutExtension(Name);

        public long Size { get; set; }

        public string Version { get; set; }
    }
}
