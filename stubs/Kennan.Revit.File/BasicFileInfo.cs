// Stand-in for Kennan.Revit.File: what the "BasicFileInfo" stream of a Revit file says.
using System.Text;
using System.Text.RegularExpressions;

namespace Kennan.Revit.File
{
    /// <summary>
    /// The stream's text is UTF-16; it names the release as "Format: 2019" (2019 and later) or as
    /// "Autodesk Revit 2016 (Build: ...)".
    /// </summary>
    public class BasicFileInfo
    {
        internal BasicFileInfo(byte[] data)
        {
            foreach (var text in new[] { Encoding.Unicode.GetString(data), Encoding.UTF8.GetString(data) })
            {
                var match = Regex.Match(text, @"Format:\s*(\d{4})");
                if (!match.Success)
                {
                    match = Regex.Match(text, @"Revit[^\d\r\n]{0,40}?(\d{4})");
                }
                if (match.Success)
                {
                    Version = int.Parse(match.Groups[1].Value);
                    return;
                }
            }
        }

        /// <summary>
        /// The release year of the Revit that saved the file; -1 when the stream names none.
        /// </summary>
        public int Version { get; } = -1;
    }
}
