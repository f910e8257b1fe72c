/*
 * Builds a map from icon names to font glyph characters by downloading a stylesheet during
 * construction and parsing its icon rules. Lookups for unknown names, or after a failed load left
 * the map null, return the null character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Services.Providers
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
			if (NameUnicodeDict == null)
				return '\0';
			if (!NameUnicodeDict.ContainsKey(name))
				return '\0';
			return NameUnicodeDict[name];
		}

		private static char ToUnicode(string codeText)
		{
			// Parses hexadecimal text; the char cast keeps only the low 16 bits of the value.
			return (char)int.Parse(codeText, System.Globalization.NumberStyles.HexNumber);
		}

		private IDictionary<string, char> LoadIconFontDictionary()
		{
			using (var wc = new WebClient())
			{
				try
				{
					// 加载文本内容。
					var text = wc
						.DownloadString(Resources.IconFontCSS)
						.Replace("\t", "")
						.Replace(" ", "")
						.Replace("\r\n", "")
						.Replace("\n", "");
					// Spaces and line breaks were removed above, so the pattern matches rules
					// written without any whitespace. Names are limited to 50 characters and codes
					// to 20.
					var regex = new Regex("\\.icon-(?<Name>([-A-Za-z0-9_]{1,50})):before\\{content:\"(?<Code>([A-Za-z0-9\\\\]{1,20}))\";\\}");
					var matches = regex.Matches(text);
					// ToDictionary throws on a duplicate icon name. The catch then logs the error
					// and the whole map becomes null.
					return matches
						.OfType<Match>()
						.ToDictionary(
							match => match.Result("${Name}"),
							match => ToUnicode(match.Result("${Code}").Replace("\\", "")));
				}
				catch (Exception e)
				{
					Error(e);
					return null;
				}
			}
		}
	}
}
