/*
 * Helpers for FileInfo: one copies a file and creates the destination folder first, the other
 * builds a sibling temporary name by inserting a tag before the extension.
 */
using System.IO;

namespace Braletor.Goujianwu.Upgrade.Extensions
{
    internal static class FileInfoExtensions
    {
        internal static void Copy(this FileInfo file, string dest, bool overwrite)
        {
            // FileInfo.CopyTo does not create folders, so any missing destination directory is
            // created first.
            var path = Path.GetDirectoryName(dest);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            file.CopyTo(dest, overwrite);
        }

        public static FileInfo GenerateTempFile(this FileInfo fileName, string temp)
        {
            // The tag goes before the original extension, so for "C:\p\a.dll" with temp ".tmp" the
            // result is "C:\p\a.tmp.dll".
            var extension = fileName.Extension;

            return new FileInfo(Path.ChangeExtension(fileName.FullName, temp + extension));
        }
    }
}
