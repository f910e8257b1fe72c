/*
 * Supplies the GJ icon as a resource Bitmap and as a WPF pack URI string.
 */
using System.Drawing;

namespace Braletor.Goujianwu.VisualLib.Icons
{
    public static class GjwIcons
    {
        public static Bitmap GJ
        {
            get
            {
                return Braletor.Goujianwu.VisualLib.Properties.Resources.icon_GJ;
            }
        }

        public static string GjUri
        {
            get
            {
                // Resolves only when an assembly named Goujianwu.VisualLib is loaded and contains
                // Resources/icon_GJ.png as a resource.
                return "pack://application:,,,/Goujianwu.VisualLib;component/Resources/icon_GJ.png";
            }
        }
    }
}
