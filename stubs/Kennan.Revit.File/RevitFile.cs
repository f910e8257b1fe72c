// Stand-in for Kennan.Revit.File: a Revit file (.rvt, .rfa, .rte, .rft) read as OLE structured storage.
using System.Drawing;
using System.IO;
using OpenMcdf;

namespace Kennan.Revit.File
{
    /// <summary>
    /// Reads the file in the constructor and closes it again: the "BasicFileInfo" stream gives the
    /// release, the "RevitPreview4.0" stream holds the preview as a PNG after a header.
    /// </summary>
    public class RevitFile
    {
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        public RevitFile(string filePath)
        {
            using (var root = RootStorage.OpenRead(filePath))
            {
                BasicFileInfo = new BasicFileInfo(ReadStream(root, "BasicFileInfo") ?? new byte[0]);
                Thumbnail = ReadPng(ReadStream(root, "RevitPreview4.0"));
            }
        }

        public BasicFileInfo BasicFileInfo { get; }

        /// <summary>
        /// Null when the file holds no preview.
        /// </summary>
        public Bitmap Thumbnail { get; }

        private static byte[] ReadStream(RootStorage root, string name)
        {
            if (!root.TryOpenStream(name, out var stream))
            {
                return null;
            }
            using (stream)
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        private static Bitmap ReadPng(byte[] data)
        {
            for (var start = 0; data != null && start <= data.Length - PngSignature.Length; start++)
            {
                var found = true;
                for (var i = 0; i < PngSignature.Length && found; i++)
                {
                    found = data[start + i] == PngSignature[i];
                }
                if (found)
                {
                    using (var png = new MemoryStream(data, start, data.Length - start))
                    using (var image = Image.FromStream(png))
                    {
                        return new Bitmap(image);
                    }
                }
            }
            return null;
        }
    }
}
