/*
 * Copies a directory tree recursively and writes a file only when overwrite is set, the target
 * file is missing, or its MD5 differs from the source.
 */
using System;
using System.IO;
using System.Linq;

namespace Braletor.Goujianwu.Revit.Addin.Extensions
{
    public static class DirectoryInfoExtensions
    {
        public static bool Copy(this DirectoryInfo directory, DirectoryInfo target, bool overwrite = false)
        {
            if (!EnsureExist(target))
            {
                return false;
            }
            // All stops at the first entry that fails and leaves the later entries uncopied; its
            // result is the method's result.
            return directory.EnumerateFileSystemInfos().All(item =>
            {
                // For source C:\a and item C:\a\x\b.txt, the relative part is \x\b.txt, which is
                // appended to the target's full name.
                var relativePath = item.FullName.Substring(directory.FullName.Length);
                var path = target.FullName + relativePath;
                var nextDirectory = item as DirectoryInfo;
                if (nextDirectory != null)
                {
                    // Nested directories are copied with overwrite left false, so inside them only
                    // missing or changed files are written.
                    return nextDirectory.Copy(new DirectoryInfo(path));
                }
                var file = item as FileInfo;
                if (file != null)
                {
                    var targetFile = new FileInfo(path);
                    if (overwrite || !targetFile.Exists || targetFile.Md5() != file.Md5())
                    {
                        return file.Copy(new FileInfo(path));
                    }
                }
                return true;
            });
        }

        public static bool Copy(this DirectoryInfo directory, string targetPath, bool overwrite = false)
        {
            return directory.Copy(new DirectoryInfo(targetPath), overwrite);
        }

        public static bool EnsureExist(this DirectoryInfo directory)
        {
            try
            {
                if (directory.Exists)
                {
                    return true;
                }
                Directory.CreateDirectory(directory.FullName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
