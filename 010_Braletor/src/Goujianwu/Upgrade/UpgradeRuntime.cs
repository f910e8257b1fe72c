/*
 * Resolves install-related paths for the upgrader through a single shared instance, reading the
 * version and install folder from the registry and caching them once found. RuntimeFolder is a
 * per-version folder under the user's temp directory. CopyFileToRuntimeFolder finds a file by name
 * anywhere under the install tree and copies it there, reusing a copy that already exists.
 */
using System;
using System.IO;
using System.Linq;
using Braletor.Goujianwu.Upgrade.Windows;

namespace Braletor.Goujianwu.Upgrade
{
    public class UpgradeRuntime
    {
        private string _goujianwuVersion;

        private string _programPath;

        private string _runtimeFolder;

        private UpgradeRuntime()
        {
        }

        public string BackupFolder => ProgramPath + "\\Backup";

        public string GoujianwuVersion
        {
            get
            {
                // Only a non-blank value is cached, so a missing registry entry is read again and
                // throws on every access.
                if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                {
                    _goujianwuVersion = RegistryManager.Manager.CurrentVersion;

                    if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                        throw new Exception("No registry key found! Please consider to reinstall the product");
                }

                return _goujianwuVersion;
            }
        }

        public string ManifestFile => ProgramPath + "\\manifest.json";

        public string ProgramPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_programPath))
                {
                    _programPath = RegistryManager.Manager.InstallLocation;

                    if (string.IsNullOrWhiteSpace(_programPath))
                        throw new Exception("No registry key found! Please consider to reinstall the product");
                }

                return _programPath;
            }
        }

        public string RuntimeFolder
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_runtimeFolder))
                {
                    // For version "2.0" this is <temp>\Braletor\GJW\2.0\Plugin, so each installed
                    // version keeps its own copies.
                    _runtimeFolder = Path.Combine(Path.GetTempPath(), @"Braletor\GJW", GoujianwuVersion, "Plugin");
                }

                // This check runs on every access, so the folder is recreated if it is deleted
                // while the program runs.
                if (!Directory.Exists(_runtimeFolder))
                {
                    Directory.CreateDirectory(_runtimeFolder);
                }

                return _runtimeFolder;
            }
        }

        public string UpgradeFolder => ProgramPath + "\\Upgrade";

        public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false)
        {
            // A rooted path is cut down to its file name, because the lookup goes by name and
            // ignores the folder part.
            var name = Path.IsPathRooted(fileName) ? Path.GetFileName(fileName) : fileName;

            if (string.IsNullOrWhiteSpace(name)) return string.Empty;

            var saveAs = new FileInfo(Path.Combine(RuntimeFolder, name));

            // An existing copy is returned without copying again.
            if (saveAs.Exists) return saveAs.FullName;


            var programDir = new DirectoryInfo(ProgramPath);

            // The search covers every subfolder; when several files share the name, the first one
            // found is used.
            var file = programDir.EnumerateFiles(name, SearchOption.AllDirectories).FirstOrDefault();

            if (file == null)
            {
                if (ignoreOnFileNotFound) return string.Empty;

                throw new FileNotFoundException("Fail to find dependency", fileName);
            }

            return file.CopyTo(saveAs.FullName, true).FullName;
        }

        public static UpgradeRuntime CurrentRuntime { get; } = new UpgradeRuntime();
    }
}
