/*
 * Exposes an icon font from the application's packaged resources as one lazily created, shared
 * FontFamily.
 */
using System;
using System.Windows.Media;

namespace Braletor.Galrovio.UI.Media
{
    internal class IconFontFamily : FontFamily
    {
        private static FontFamily _instance;

        internal IconFontFamily() : base(new Uri("pack://application:,,,/GarvaVel;component/Resources/"),
            "./#iconfont")
        {
        }

        internal static FontFamily Instance => _instance ?? (_instance = new IconFontFamily());
    }
}
