/*
 * Builds a sibling file by putting a marker before the extension, e.g. report.xlsx with "tmp"
 * becomes report.tmp.xlsx.
 */
using System.IO;

namespace Braletor.Goujianwu.Core.Utilities {
    public static class FileInfoExtension {
        public static FileInfo GenerateTempFile(this FileInfo fileName, string temp) {
            var extension = fileName.Extension;
            return new FileInfo(Path.ChangeExtension(fileName.FullName, temp + extension));
        }
    }
}
