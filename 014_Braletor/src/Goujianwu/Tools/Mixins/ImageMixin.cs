using System.Drawing;
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.Tools.Mixins
{
    /// <summary>
    /// Bitmap helpers under their older name; the work is done by ImageExtensions.
    /// </summary>
    public static class ImageMixin
    {
        public static ImageSource AsImageSource(this Bitmap bitmap, double dpiX = 96, double dpiY = 96) =>
            ImageExtensions.AsImageSource(bitmap, dpiX, dpiY);

        public static Bitmap Resize(this Bitmap bitmap, System.Drawing.Size size) => ImageExtensions.Resize(bitmap, size);
    }
}
