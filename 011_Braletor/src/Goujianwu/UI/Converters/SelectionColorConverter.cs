/*
 * Chooses between two fixed opaque brushes according to a boolean selection state. The brushes are
 * static, so every binding shares the same two instances.
 */
#region

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

#endregion

namespace Braletor.Goujianwu.UI.Converters
{
    public class SelectionColorConverter : IValueConverter
    {
        private static Brush SelectedColor { get; } = new SolidColorBrush(Color.FromArgb(255, 250, 90, 90));

        private static Brush UnselectedColor { get; } = new SolidColorBrush(Color.FromArgb(255, 141, 141, 141));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-boolean value throws InvalidCastException.
            if (!(bool) value)
            {
                return UnselectedColor;
            }

            return SelectedColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
