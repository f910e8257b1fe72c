using System.IO;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Core.Folders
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
        /// Needs the registered IRuntime and its version on every read.
        /// </summary>
        private string PluginFolder => Path.Combine(RootPath, SimpleContainer.Container.GetService<IRuntime>().GetGoujianwuVersion(), Constants.PluginFolderName);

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
