using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// The pixels stay as they are; the DPI decides the size WPF shows them at, so at 96 one
        /// pixel is one device independent unit. The result is frozen, so any thread may use it.
        /// </summary>
        public static ImageSource AsImageSource(this Image image, double dpiX = 96, double dpiY = 96)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray().AsImageSource(dpiX, dpiY);
            }
        }

        /// <summary>
        /// Decodes encoded image bytes (PNG, JPEG, BMP ...) like the Image overload.
        /// </summary>
        public static ImageSource AsImageSource(this byte[] bytes, double dpiX = 96, double dpiY = 96)
        {
            using (var stream = new MemoryStream(bytes))
            {
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).WithDpi(dpiX, dpiY);
            }
        }

        public static Bitmap Resize(this Image image, Size size)
        {
            var resized = new Bitmap(size.Width, size.Height);
            using (var graphics = Graphics.FromImage(resized))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, new Rectangle(Point.Empty, size));
            }
            return resized;
        }

        internal static BitmapSource WithDpi(this BitmapSource source, double dpiX, double dpiY)
        {
            var stride = (source.PixelWidth * source.Format.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * source.PixelHeight];
            source.CopyPixels(pixels, stride, 0);
            var result = BitmapSource.Create(source.PixelWidth, source.PixelHeight, dpiX, dpiY, source.Format, source.Palette, pixels, stride);
            result.Freeze();
            return result;
        }
    }
}
