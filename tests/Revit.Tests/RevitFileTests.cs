using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Kennan.Revit.File;
using OpenMcdf;
using Xunit;

namespace Revit.Tests
{
    public class RevitFileTests
    {
        [Fact]
        public void RevitFileReadsTheReleaseAndThePreviewOfTheStructuredStorage()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".rfa");
            byte[] png;
            using (var bitmap = new Bitmap(4, 3))
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                png = memory.ToArray();
            }
            using (var root = RootStorage.Create(path))
            {
                using (var stream = root.CreateStream("BasicFileInfo"))
                {
                    var info = Encoding.Unicode.GetBytes("Worksharing: Not enabled\r\nFormat: 2021\r\nBuild: 20210224_1515(x64)\r\n");
                    stream.Write(info, 0, info.Length);
                }
                using (var stream = root.CreateStream("RevitPreview4.0"))
                {
                    var header = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                    stream.Write(header, 0, header.Length);
                    stream.Write(png, 0, png.Length);
                }
            }

            var file = new RevitFile(path);

            Assert.Equal(2021, file.BasicFileInfo.Version);
            Assert.Equal(new Size(4, 3), file.Thumbnail.Size);
            File.Delete(path);
        }
    }
}
