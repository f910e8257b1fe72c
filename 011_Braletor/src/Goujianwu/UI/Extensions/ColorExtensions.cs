using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Reads a colour written as "#rrggbb" or "#aarrggbb".
        /// </summary>
        public static Color HexToColor(this string hex)
        {
            return (Color)ColorConverter.ConvertFromString(hex);
        }
    }
}
