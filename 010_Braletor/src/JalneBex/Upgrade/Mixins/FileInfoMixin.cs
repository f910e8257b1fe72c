/*
 * Copies a file to a destination path, first creating any missing folders on that path so that
 * CopyTo does not fail on an absent directory.
 */
using System.IO;

namespace Braletor.JalneBex.Upgrade.Mixins
{
    internal static class FileInfoMixin
    {
        internal static void Copy(this FileInfo file, string dest, bool overwrite)
        {
            var destDir = Path.GetDirectoryName(dest);
            if (!Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }
            file.CopyTo(dest, overwrite);
        }
    }
}
