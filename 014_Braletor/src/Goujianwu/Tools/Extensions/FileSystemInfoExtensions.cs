using System.IO;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class FileSystemInfoExtensions
    {
        /// <summary>
        /// The directory holding the file or directory; null for a root.
        /// </summary>
        public static DirectoryInfo Parent(this FileSystemInfo info) =>
            info is DirectoryInfo directory ? directory.Parent : (info as FileInfo)?.Directory;
    }
}
