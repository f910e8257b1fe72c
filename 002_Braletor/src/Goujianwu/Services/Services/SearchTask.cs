/*
 * Holds the settings of one directory search: the directory, a search type, a file pattern and
 * whether to include subdirectories, all fixed at construction.
 */
using System.IO;

namespace Braletor.Goujianwu.Services.Services
{
    internal class SearchTask
    {
        public SearchTask(DirectoryInfo directory, SearchType type, string pattern, SearchOption option)
        {
            Directory = directory;
            Type = type;
            Pattern = pattern;
            Option = option;
        }

        public DirectoryInfo Directory { get; }

        public SearchOption Option { get; }

        public string Pattern { get; }

        public SearchType Type { get; }
    }
}
