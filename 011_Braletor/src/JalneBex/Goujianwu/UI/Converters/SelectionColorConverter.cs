/*
 * Picks one of two fixed brushes for a bool, SelectedColor for true and UnselectedColor for false;
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Braletor.JalneBex.Goujianwu.UI.Converters
{
    public class SelectionColorConverter : IValueConverter
    {
        /// <summary>
        /// The static brushes are created once and shared by every converter instance and every
        /// binding that uses them.
        /// </summary>
        private static Brush SelectedColor { get; } =
            new SolidColorBrush(Color.FromArgb(255, 250, 90, 90));

        private static Brush UnselectedColor { get; } =
            new SolidColorBrush(Color.FromArgb(255, 141, 141, 141));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(bool) value)
                return UnselectedColor;
            return SelectedColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
