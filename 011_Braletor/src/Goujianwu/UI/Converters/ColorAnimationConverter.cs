/*
 * Blends two colours for a multi-binding: values[0] and values[1] give the endpoints as a Color or
 * SolidColorBrush, and values[2] gives a double ratio. Each of the A, R, G and B channels is
 * interpolated separately, and the result is returned as a Color.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

#endregion

namespace Braletor.Goujianwu.UI.Converters
{
    public class ColorAnimationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var from = this.GetColor(values[0]);
            var to = this.GetColor(values[1]);
            // This unboxes, so the ratio must arrive as a boxed double; an int throws
            // InvalidCastException, and fewer than three values throws IndexOutOfRangeException.
            var ratio = (double) values[2];
            return this.Convert(from, to, ratio);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        private Color Convert(Color from, Color to, double ratio)
        {
            return Color.FromArgb(this.Interpolate(from.A, to.A, ratio), this.Interpolate(from.R, to.R, ratio), this.Interpolate(from.G, to.G, ratio),
                                  this.Interpolate(from.B, to.B, ratio));
        }

        /// <summary>
        /// Any other input, including null or a gradient brush, becomes default(Color), which has
        /// all four channels at zero.
        /// </summary>
        private Color GetColor(object value)
        {
            switch (value)
            {
                case Color c:
                    return c;
                case SolidColorBrush sb:
                    return sb.Color;
                default:
                    return default(Color);
            }
        }

        private byte Interpolate(byte from, byte to, double ratio)
        {
            if (ratio < 0 || ratio > 1)
            {
                throw new ArgumentOutOfRangeException("ratio", "Ratio must bwtween 0 and 1");
            }

            // The ratio is checked before blending, and the cast truncates: from 0 to 255 at ratio
            // 0.5 gives 127.5, which becomes 127.
            var real = from + (to - from) * ratio;
            return (byte) real;
        }
    }
}
