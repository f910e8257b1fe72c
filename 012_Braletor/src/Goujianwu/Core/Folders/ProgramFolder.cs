/*
 * Exposes paths inside the installation folder, whose root comes from the registered IRuntime's
 * installation path when the Default instance is built. Each path is combined when it is read, and
 * nothing is created on disk because CreateFolders is empty.
 */
using System.IO;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Core.Folders
{
    public sealed class ProgramFolder : AbstractFolder
    {
        /// <summary>
        /// Built on first use of this type. The IRuntime must be registered in the container
        /// before that, or the root lookup throws.
        /// </summary>
        public static ProgramFolder Default { get; } = new ProgramFolder();
        private ProgramFolder() : base()
        {
            Initialize();
        }

        public string AddinConfig => Path.Combine(RootPath, "AddinConfig.exe");

        public string BackupFolder => Path.Combine(RootPath, "Backups");

        public string BinaryFolder => Path.Combine(RootPath, "Bin");

        public string Manifest => Path.Combine(RootPath, "manifest.json");

        public string PluginFolder => Path.Combine(RootPath, "Plugin");

        /// <summary>
        /// Nested under PluginFolder, giving &lt;root&gt;\Plugin\Revit.
        /// </summary>
        public string RevitPluginFolder => Path.Combine(PluginFolder, "Revit");

        public string Upgrade => Path.Combine(RootPath, "Upgrade.exe");

        public string UpgradeFolder => Path.Combine(RootPath, "Upgrades");

        /// <summary>
        /// Replaces the base behaviour of creating RootPath, so this class only reads the
        /// installation folder and never creates it.
        /// </summary>
        protected override void CreateFolders()
        {

        }

        protected override string GenerateDefaultRootPath()
        {
            return SimpleContainer.Container.GetService<IRuntime>().GetInstallationPath();
        }
    }
}
