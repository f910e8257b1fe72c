/*
 * Blends two colors by a ratio for a three-value binding. values[0] and values[1] are the start
 * and end colors, each a Color or a SolidColorBrush, and values[2] is a boxed double. Each ARGB
 * channel is interpolated separately.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Braletor.JalneBex.Goujianwu.UI.Converters
{
    public class ColorAnimationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var from = GetColor(values[0]);
            var to = GetColor(values[1]);
            var ratio = (double) values[2];
            return Convert(from, to, ratio);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        private Color Convert(Color from, Color to, double ratio)
        {
            return Color.FromArgb(Interpolate(from.A, to.A, ratio), Interpolate(from.R, to.R, ratio),
                                  Interpolate(from.G, to.G, ratio), Interpolate(from.B, to.B, ratio));
        }

        private Color GetColor(object value)
        {
            Color color;
            SolidColorBrush brush;
            switch (value)
            {

                case Color _:
                    color = (Color) value;
                    break;
                default:
                    // Anything that is neither a Color nor a SolidColorBrush, including null,
                    // becomes default(Color).
                    if ((object)(brush = value as SolidColorBrush) != null)
                        return brush.Color;
                    return default(Color);
            }

            return color;
        }

        private byte Interpolate(byte from, byte to, double ratio)
        {
            // Ratios outside 0 to 1 throw instead of being clamped, and the exception propagates
            // out of Convert.
            if (ratio < 0 || ratio > 1)
                throw new ArgumentOutOfRangeException("ratio", "Ratio must bwtween 0 and 1");
            // The cast truncates: from 0 to 255 at ratio 0.5 gives 127.5, stored as 127; from 200
            // to 100 at ratio 0.25 gives 175.
            return (byte) (from + (to - from) * ratio);
        }
    }
}
