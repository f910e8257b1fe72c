using System;
using System.IO;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class FileInfoExtensions
    {
        /// <summary>
        /// True when the file exists and cannot be opened exclusively; a missing file is not in use.
        /// </summary>
        public static bool IsInUse(this FileInfo file)
        {
            if (!File.Exists(file.FullName))
            {
                return false;
            }
            try
            {
                using (file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// False when the delete fails; deleting a missing file succeeds.
        /// </summary>
        public static bool TryDelete(this FileInfo file)
        {
            try
            {
                file.Delete();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void DeleteIgnoringErrors(this FileInfo file) => file.TryDelete();

        /// <summary>
        /// A new, not yet existing file in the system temp folder with the same extension.
        /// </summary>
        public static FileInfo GenerateTempFile(this FileInfo file) =>
            new FileInfo(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + file.Extension));
    }
}
