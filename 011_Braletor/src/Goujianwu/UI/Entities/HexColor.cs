using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// A colour written as hex text, "#rrggbb" or "#aarrggbb".
    /// </summary>
    public class HexColor
    {
        public HexColor(string hex)
        {
            Hex = hex;
        }

        public string Hex { get; }

        public SolidColorBrush AsBrush()
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(Hex));
        }
    }
}
