/*
 * Turns a bool into a SolidColorBrush whose color comes from the converter parameter; ConvertBack
 * always returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Converters
{
    public class BooleanBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A parameter such as "#FF0000|#0000FF" splits on '|' into two Colors; true picks
            // index 0 and false picks index 1, so false needs at least two entries, and a null
            // parameter gives a null brush.
            var colors =
                parameter?.ToString().Split(new[] {'|'}).Select(
                                  hex => new ColorConverter().ConvertFrom(hex))
                              .Cast<Color>()
                              .ToArray();
            return colors == null ? (Brush) null : new SolidColorBrush((bool)value ? colors[0] : colors[1]);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
