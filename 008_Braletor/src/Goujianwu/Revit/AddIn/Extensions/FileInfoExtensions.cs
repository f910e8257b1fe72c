/*
 * File helpers for the directory copy: a copy that reports any failure as false, and an MD5 of a
 * file's contents.
 */
using System;
using System.IO;

namespace Braletor.Goujianwu.Revit.Addin.Extensions
{
    public static class FileInfoExtensions
    {
        public static bool Copy(this FileInfo file, FileInfo target, bool overwrite = true)
        {
            try
            {
                file.CopyTo(target.FullName, overwrite);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string Md5(this FileInfo file)
        {
            // A missing file gives an empty string, which never equals the hash text of an
            // existing file, so that file is treated as changed.
            if (!file.Exists)
            {
                return string.Empty;
            }
            using (var stream = file.OpenRead())
            {
                return stream.Md5();
            }
        }
    }
}
