/*
 * Maps icon names to font characters by downloading a stylesheet once, in the constructor, and
 * parsing its icon rules. Lookups return the null character for an unknown name or when loading
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Braletor.Goujianwu.Core;
using Braletor.Galrovio.UI.Interfaces;
using Braletor.Galrovio.UI.Properties;

namespace Braletor.Galrovio.UI.Providers
{
    internal class IconFontProvider : RuntimeObject, IIconFontProvider
    {
        public IconFontProvider()
        {
            NameUnicodeDict = LoadIconFontDictionary();
        }

        private IDictionary<string, char> NameUnicodeDict { get; }

        public char GetIconFontCharacter(string name)
        {
            if (NameUnicodeDict == null) return '\0';
            if (!NameUnicodeDict.ContainsKey(name)) return '\0';
            return NameUnicodeDict[name];
        }

        private static char ToUnicode(string codeText)
        {
            return (char) int.Parse(codeText, NumberStyles.HexNumber);
        }

        private IDictionary<string, char> LoadIconFontDictionary()
        {
            using (var client = new WebClient())
                try
                {
                    // Whitespace and line breaks are stripped first, so the regex matches rules
                    // written with spaces or across lines.
                    var cssText = client.DownloadString(Resources.IconFontCSS)
                        .Replace("\t", "")
                        .Replace(" ", "")
                        .Replace("\r\n", "")
                        .Replace("\n", "");
                    // For example, '.icon-home:before{content:"\e601";}' yields name 'home' and
                    // code '\e601', which becomes the character U+E601.
                    var regex = new Regex(
                        @"\.icon-(?<Name>([-A-Za-z0-9_]{1,50})):before\{content:""(?<Code>([A-Za-z0-9\\]{1,20}))"";\}");
                    var matchs = regex.Matches(cssText).OfType<Match>();
                    return matchs.ToDictionary(match => match.Result("${Name}"),
                        match => ToUnicode(match.Result("${Code}").Replace("\\", "")));
                }
                catch (Exception ex)
                {
                    // A non-hex code or a repeated name makes the parse or ToDictionary throw. The
                    // error is logged and the map stays null.
                    Error(ex);
                    return null;
                }
        }
    }
}
