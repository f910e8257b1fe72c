using System.IO;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Xunit;

namespace Core.Tests
{
    public class FolderTests
    {
        private class InstalledRuntime : IRuntime
        {
            public InstalledRuntime(string installationPath) => InstallationPath = installationPath;

            private string InstallationPath { get; }

            public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false) => null;

            public string GetAppName() => "Goujianwu";

            public string GetAppVersion() => "V2.3.15";

            public string GetGoujianwuVersion() => "V2.3.15";

            public string GetInstallationPath() => InstallationPath;

            public string GetLogPath() => null;

            public string GetRuntimePath() => null;

            public string GetManifestPath() => null;
        }

        [Fact]
        public void ProgramFolderIsTheRuntimesInstallationPath()
        {
            var install = Path.Combine(Path.GetTempPath(), "Goujianwu Install");
            SimpleContainer.Container.Singleton<IRuntime>(new InstalledRuntime(install));

            Assert.Equal(install, ProgramFolder.Default.RootPath);
            Assert.Equal(Path.Combine(install, "Upgrade.exe"), ProgramFolder.Default.Upgrade);
        }

        [Fact]
        public void RfaFileIsKeptInAFolderOfItsVersion()
        {
            var path = ContentFolder.Default.BuildRfaFilePath("8812", "V2.3.15");

            Assert.Equal(Path.Combine(ContentFolder.Default.InfoCenterFolder, "V2.3.15", "8812.rfa"), path);
            Assert.True(Directory.Exists(Path.GetDirectoryName(path)));
        }
    }
}
