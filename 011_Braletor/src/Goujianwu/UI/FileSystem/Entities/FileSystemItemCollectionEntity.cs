using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Goujianwu.UI.FileSystem.Entities
{
    /// <summary>
    /// One listing: the items of the page asked for and the size of the whole match, which may be
    /// larger than the page.
    /// </summary>
    public class FileSystemItemCollectionEntity : IEnumerable<FileSystemItem>
    {
        public FileSystemItemCollectionEntity(IEnumerable<FileSystemItem> items, int totalCount)
        {
            Items = items?.ToArray() ?? new FileSystemItem[0];
            TotalCount = totalCount;
        }

        public FileSystemItem[] Items { get; }

        public int TotalCount { get; }

        public IEnumerator<FileSystemItem> GetEnumerator()
        {
            return ((IEnumerable<FileSystemItem>)Items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
