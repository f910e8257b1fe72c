using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Creates the directory when missing; false when that fails.
        /// </summary>
        public static bool EnsureExist(this DirectoryInfo directory)
        {
            try
            {
                if (!Directory.Exists(directory.FullName))
                {
                    Directory.CreateDirectory(directory.FullName);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Full paths of the files whose name matches the regular expression.
        /// </summary>
        public static IEnumerable<string> RegexEnumerateFiles(this DirectoryInfo directory, string pattern, SearchOption option)
        {
            var regex = new Regex(pattern);
            return directory.EnumerateFiles("*", option).Where(file => regex.IsMatch(file.Name)).Select(file => file.FullName);
        }

        /// <summary>
        /// Full paths of the directories whose name matches the regular expression.
        /// </summary>
        public static IEnumerable<string> RegexEnumerateDirectories(this DirectoryInfo directory, string pattern, SearchOption option)
        {
            var regex = new Regex(pattern);
            return directory.EnumerateDirectories("*", option).Where(child => regex.IsMatch(child.Name)).Select(child => child.FullName);
        }
    }
}
