using System.Drawing;
using System.IO;

namespace Braletor.Goujianwu.VisualLib.Properties
{
    /// <summary>
    /// The library's pictures as System.Drawing bitmaps (what a Resources.resx designer class gives), read from
    /// the PNG files under Resources/ that the pack URIs also name; the project embeds them as
    /// Braletor.Goujianwu.VisualLib.Resources.&lt;file&gt;.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap icon_GJ => Load("icon_GJ.png");

        internal static Bitmap pic_file_default_thumbnail => Load("pic_file_default_thumbnail.png");

        internal static Bitmap pic_empty => Load("pic_empty.png");

        private static Bitmap Load(string fileName)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("Braletor.Goujianwu.VisualLib.Resources." + fileName))
            {
                // The stream is closed after reading, so the bitmap is copied off it first.
                return stream == null ? null : new Bitmap(new MemoryStream(ReadAll(stream)));
            }
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }
    }
}
