using System.IO;

namespace Braletor.JalneBex.Goujianwu.Core.Folders
{
    /// <summary>
    /// The constructor does not call Initialize, so RootPath stays empty until something
    /// initializes it.
    /// </summary>
    public sealed class TemporaryFolder : AbstractFolder
    {
        public static TemporaryFolder Default { get; } = new TemporaryFolder();

        private TemporaryFolder() : base()
        {
        }

        private string InstallerFolder => Path.Combine(RootPath, Constants.InstallerFolderName);
        /// <summary>
        /// Needs CurrentRuntime and the registry version on every read.
        /// </summary>
        private string PluginFolder => Path.Combine(RootPath, GoujianwuRuntime.CurrentRuntime.GoujianwuVersion, Constants.PluginFolderName);

        public string GetInstallerFile(string versionNumber)
        {
            return Path.Combine(InstallerFolder, versionNumber + ".exe");
        }

        public string GetRevitPluginFolder(string revitVersion)
        {
            return Path.Combine(PluginFolder, Constants.RevitFolderName, revitVersion);
        }

        protected override void CreateFolders()
        {
            CreateFolder(PluginFolder);
            CreateFolder(InstallerFolder);
        }

        protected override string GenerateDefaultRootPath()
        {
            return Path.Combine(Path.GetTempPath(), Constants.BraletorFolderName, Constants.GoujianwuFolderName);
        }
    }
}
