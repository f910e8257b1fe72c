using System.IO;

namespace Braletor.JalneBex.Goujianwu.Core.Utilities
{
    public static class FileInfoExtension
    {
        /// <summary>
        /// Inserts the temp marker before the extension, after a dot. For example, "a.rfa" with "tmp"
        /// gives "a.tmp.rfa".
        /// </summary>
        public static FileInfo GenerateTempFile(this FileInfo fileName, string temp)
        {
            var extension = fileName.Extension;
            return new FileInfo(Path.ChangeExtension(fileName.FullName, temp + extension));
        }
    }
}
