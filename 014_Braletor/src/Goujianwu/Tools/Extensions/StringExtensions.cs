using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 bytes.
        /// </summary>
        public static string Md5(this string text)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        public static string ToBase64(this string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// Appends a directory separator unless the path already ends with one; null and empty
        /// paths stay as they are.
        /// </summary>
        public static string EnsureDirectorySeparator(this string path) =>
            string.IsNullOrEmpty(path) || path.EndsWith(Path.DirectorySeparatorChar.ToString()) || path.EndsWith(Path.AltDirectorySeparatorChar.ToString())
                ? path
                : path + Path.DirectorySeparatorChar;
    }
}
