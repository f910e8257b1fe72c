/*
 * Shared WPF fill brushes form the library's palette of neutral grays, a brand color with its
 * tints, a complementary accent, notification colors and text colors. Each is a static readonly
 * field built once when the class is first used. The three translucent brand variants are built
 * from the Brand brush's color, so they change along with it.
 */
using System.Windows.Media;

namespace Braletor.Goujianwu.VisualLib.Colors
{
    public static class GjwFillColors
    {
        /// <summary>
        /// Reuses the stock white brush from the WPF Brushes class; every other field creates its
        /// own SolidColorBrush instance.
        /// </summary>
        public static readonly SolidColorBrush Blank = Brushes.White;
        /// <summary>
        /// Opacity 1 means fully opaque, so these brushes paint exactly the RGB given.
        /// </summary>
        public static readonly SolidColorBrush Grounding = new SolidColorBrush(Color.FromRgb(245, 245, 250)) { Opacity = 1 };
        public static readonly SolidColorBrush GrayShallow = new SolidColorBrush(Color.FromRgb(225, 225, 235)) { Opacity = 1 };
        public static readonly SolidColorBrush GrayMedium = new SolidColorBrush(Color.FromRgb(169, 176, 189)) { Opacity = 1 };
        public static readonly SolidColorBrush GrayDim = new SolidColorBrush(Color.FromRgb(136, 146, 160)) { Opacity = 1 };
        public static readonly SolidColorBrush GrayDark = new SolidColorBrush(Color.FromRgb(35, 40, 50)) { Opacity = 1 };
        public static readonly SolidColorBrush Brand = new SolidColorBrush(Color.FromRgb(45, 175, 205)) { Opacity = 1 };
        public static readonly SolidColorBrush BrandHighlight = new SolidColorBrush(Color.FromRgb(57, 233, 219)) { Opacity = 1 };
        /// <summary>
        /// Static fields initialize in declaration order, so Brand must stay above this line; if it
        /// were moved below, Brand would still be null here and type initialization would fail.
        /// Translucency comes from the brush Opacity (0.1, 0.2, 0.4) while the color keeps full
        /// alpha.
        /// </summary>
        public static readonly SolidColorBrush BrandMostTransparent = new SolidColorBrush(Brand.Color) { Opacity = 0.1 };
        public static readonly SolidColorBrush BrandMiddleTransparent = new SolidColorBrush(Brand.Color) { Opacity = 0.2 };
        public static readonly SolidColorBrush BrandLessTransparent = new SolidColorBrush(Brand.Color) { Opacity = 0.4 };
        public static readonly SolidColorBrush BrandComplement = new SolidColorBrush(Color.FromRgb(255, 158, 8)) { Opacity = 1 };
        public static readonly SolidColorBrush NotifyError = new SolidColorBrush(Color.FromRgb(255, 110, 110)) { Opacity = 1 };
        public static readonly SolidColorBrush NotifyWarning = new SolidColorBrush(Color.FromRgb(250, 180, 80)) { Opacity = 1 };
        public static readonly SolidColorBrush NotifySuccess = new SolidColorBrush(Color.FromRgb(100, 240, 80)) { Opacity = 1 };
        public static readonly SolidColorBrush TextHighlight = new SolidColorBrush(Color.FromRgb(0, 177, 209)) { Opacity = 1 };
        public static readonly SolidColorBrush TextSecondary = new SolidColorBrush(Color.FromRgb(120, 122, 131)) { Opacity = 1 };
    }
}
