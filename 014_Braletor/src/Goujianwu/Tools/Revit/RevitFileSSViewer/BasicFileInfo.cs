using System.Text;
using System.Text.RegularExpressions;
using Braletor.Goujianwu.Tools.Revit.RevitFileSSViewer.Enums;

namespace Braletor.Goujianwu.Tools.Revit.RevitFileSSViewer
{
    /// <summary>
    /// What the "BasicFileInfo" stream of a Revit file tells; its text is UTF-16 and names the
    /// release as "Format: 2019" (2019 and later) or as "Autodesk Revit 2016 (Build: ...)".
    /// </summary>
    public class BasicFileInfo
    {
        public BasicFileInfo(byte[] data)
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
                    Version = (RevitVersion)int.Parse(match.Groups[1].Value);
                    return;
                }
            }
        }

        public RevitVersion Version { get; } = RevitVersion.Invalid;
    }
}
