/*
 * Derives a path next to the file by inserting a marker before the extension; for example,
 * C:\a\b.dll with "new" becomes C:\a\b.new.dll.
 */
using System.IO;

namespace Braletor.JalneBex.Upgrade.Windows
{
    public static class FileInfoExtension
    {
        public static FileInfo GenerateTempFile(this FileInfo fileName, string temp)
        {
            var extension = fileName.Extension;
            return new FileInfo( Path.ChangeExtension(fileName.FullName, temp + extension) );
        }
    }
}
