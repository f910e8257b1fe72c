using System.IO;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Core.Folders
{
    /// <summary>
    /// Rooted at the default temporary folder, whose subfolders are created on first use, as the
    /// other folders do; that needs the registered IRuntime.
    /// </summary>
    public sealed class TemporaryFolder : AbstractFolder
    {
        public static TemporaryFolder Default { get; } = new TemporaryFolder();

        private TemporaryFolder() : base()
        {
            Initialize();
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
