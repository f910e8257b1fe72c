/*
 * Parses version strings such as "V2.3.15" into integer parts: it removes every V or v, splits on
 * dots and converts each part, so "V2.3.15" gives 2, 3 and 15. Parse returns null instead of
 * throwing when the text is null or a part is not an integer, as with "2..3". ToString returns the
 * original text, including any V.
 */
using System;
using System.Linq;

namespace Braletor.Goujianwu.Core
{
    public class Version
    {
        private Version(string versionString)
        {
            VersionString = versionString;

            Versions =
                versionString.Replace("V", "")
                    .Replace("v", "")
                    .Split('.')
                    .Select(v => Convert.ToInt32(v))
                    .ToArray();
        }

        /// <summary>
        /// The accessors index the parsed parts directly, so "2.3" parses but reading DebugVersion
        /// then throws IndexOutOfRangeException.
        /// </summary>
        public int DebugVersion => Versions[2];
        public int MainVersion => Versions[0];

        public int SubVersion => Versions[1];

        private int[] Versions { get; }

        private string VersionString { get; }

        public static Version Parse(string versionString)
        {
            try
            {
                return new Version(versionString);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override string ToString()
        {
            return VersionString;
        }
    }
    
}
