using System.IO;
using System.Text.RegularExpressions;

namespace Braletor.Goujianwu.Tools.OS
{
    /// <summary>
    /// A file name split into its parts, for example "Door.rfa" gives "Door" and ".rfa".
    /// </summary>
    public class FileName
    {
        public FileName(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string Extension => Path.GetExtension(Name);

        public string NameWithoutExtension => Path.GetFileNameWithoutExtension(Name);

        /// <summary>
        /// "Door.rfa" gives "Door (1).rfa", and "Door (1).rfa" gives "Door (2).rfa".
        /// </summary>
        public FileName Next()
        {
            var match = Regex.Match(NameWithoutExtension, @"^(.*) \((\d+)\)$");
            return match.Success
                ? new FileName($"{match.Groups[1].Value} ({int.Parse(match.Groups[2].Value) + 1}){Extension}")
                : new FileName($"{NameWithoutExtension} (1){Extension}");
        }
    }
}
