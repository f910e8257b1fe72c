/*
 * Maps recent-content entries to file items and back, copying the id, the name and the last access
 * time, which the item holds as UpdateTime. The rebuilt entity sets only these three values.
 */
using Braletor.Goujianwu.Core.Entities.Recent;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.FileSystem.Entities;

using IConverter = Braletor.Goujianwu.Tools.Interfaces.IConverter<Braletor.Goujianwu.Core.Entities.Recent.RecentContentEntity,
                                                    Braletor.Goujianwu.UI.FileSystem.Entities.FileSystemItem>;

namespace Braletor.Goujianwu.UI.Converters
{
    internal class RecentContentFileSystemItemConverter : LogObject, IConverter
    {
        public FileSystemItem Convert(RecentContentEntity source)
        {
            return new FileItem(source.Id)
                   {
                       Name = source.Name,
                       UpdateTime = source.LastAccessTime
                   };
        }

        public RecentContentEntity ConvertBack(FileSystemItem target)
        {
            return new RecentContentEntity(target.Id)
                   {
                       LastAccessTime = target.UpdateTime,
                       Name = target.Name
                   };
        }
    }
}
