/*
 * Checks that BuildRfaFilePath("8812", "V2.3.15") gives InfoCenterFolder/V2.3.15/8812.rfa and
 * creates that version folder.
 */
using System.IO;
using Braletor.Goujianwu.Core.Folders;
using Xunit;

namespace Core.Tests
{
    public class FolderTests
    {
        [Fact]
        public void RfaFileIsKeptInAFolderOfItsVersion()
        {
            var path = ContentFolder.Default.BuildRfaFilePath("8812", "V2.3.15");

            Assert.Equal(Path.Combine(ContentFolder.Default.InfoCenterFolder, "V2.3.15", "8812.rfa"), path);
            Assert.True(Directory.Exists(Path.GetDirectoryName(path)));
        }
    }
}
