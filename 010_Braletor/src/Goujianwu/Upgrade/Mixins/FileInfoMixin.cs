/*
 * Extension methods on FileInfo: one copies a file after creating any missing destination folder,
 * the other derives a sibling path by inserting a marker before the extension.
 */
using System.IO;

namespace Braletor.Goujianwu.Upgrade.Mixins
{
    static class FileInfoMixin
    {
        internal static void Copy(this FileInfo file, string dest, bool overwrite)
        {
            var parent = Path.GetDirectoryName(dest);
            // CopyTo fails when the target folder does not exist, so it is created first.
            if(!Directory.Exists(parent))
            {
                Directory.CreateDirectory(parent);
            }
            file.CopyTo(dest, overwrite);
        }

        public static FileInfo GenerateTempFile(this FileInfo fileName, string temp)
        {
            var extension = fileName.Extension;
            // For example, "C:\a\b.txt" with temp "tmp" gives "C:\a\b.tmp.txt".
            return new FileInfo(Path.ChangeExtension(fileName.FullName, temp + extension));
        }
    }
}
