/*
 * Holds the folder layout and version for one upgrade process as a single shared instance. The
 * install path and version are read lazily from the registry and cached; a missing value throws.
 * Backup, Upgrade and manifest.json are placed under the install path. The runtime folder sits in
 * the temp directory under a per-version path and is created on demand. CopyFileToRuntimeFolder
 * fills it by name from the install tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Braletor.JalneBex.Goujianwu.Core.Entities;
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Upgrade.Windows;

namespace Braletor.JalneBex.Upgrade
{
    public class UpgradeRuntime
    {
        /// <summary>
        /// Whitespace counts as unset, so the registry is read again on each access until it gives
        /// a value. After that the cached value is kept.
        /// </summary>
        private string _goujianwuVersion;
        private string _programPath;
        private string _runtimeFolder;

        private UpgradeRuntime()
        {
        }
        public string BackupFolder
        {
            // ProgramPath is joined without a separator check, so these paths assume the registry
            // value has no trailing backslash.
            get { return ProgramPath + @"\Backup"; }
        }
        public string GoujianwuVersion
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                {
                    _goujianwuVersion = RegistryManager.Manager.CurrentVersion;
                    if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                    {
                        throw new Exception("No registry key found! Please consider to reinstall the product");
                    }
                }
                return _goujianwuVersion;
            }
        }
        public string ManifestFile
        {
            get { return ProgramPath + @"\manifest.json"; }
        }

        public string ProgramPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_programPath))
                {
                    _programPath = RegistryManager.Manager.InstallLocation;
                    if (string.IsNullOrWhiteSpace(_programPath))
                    {
                        throw new Exception("No registry key found! Please consider to reinstall the product");
                    }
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
                     // For example, version "3.2" gives %TEMP%\Braletor\GJW\3.2\Plugin, so each
                     // version gets its own folder.
                     _runtimeFolder = Path.Combine(Path.GetTempPath(), "Braletor", "GJW", this.GoujianwuVersion, "Plugin");
                }
                // Checked on every access, so a folder deleted between calls is created again.
                if (!Directory.Exists(_runtimeFolder))
                {
                    Directory.CreateDirectory(_runtimeFolder);
                }
                return _runtimeFolder;
            }
        }

        public string UpgradeFolder
        {
            get { return ProgramPath + @"\Upgrade"; }
        }

        public static UpgradeRuntime CurrentRuntime { get; } = new UpgradeRuntime();

        public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false)
        {
            // A rooted path is reduced to its file name, while a relative name is used as given.
            string actualFileName = Path.IsPathRooted(fileName) ? Path.GetFileName(fileName) : fileName;
            if (string.IsNullOrWhiteSpace(actualFileName))
            {
                return string.Empty;
            }
            var runtimeFile=new FileInfo(Path.Combine(RuntimeFolder, actualFileName));
            // An existing runtime copy is returned without comparing it to the installed file, so
            // a changed source is not copied again for the same version.
            if (runtimeFile.Exists)
            {
                return runtimeFile.FullName;
            }
            var dir = new DirectoryInfo(this.ProgramPath);
            // The first match by name anywhere under the install path is used. The order among
            // same-named files in different subfolders is not specified.
            var found = dir.EnumerateFiles(actualFileName, SearchOption.AllDirectories).FirstOrDefault();
            if (found == null)
            {
                // A missing file either throws or, when told to ignore it, gives an empty string.
                // Callers must check the result.
                if (!ignoreOnFileNotFound)
                {
                    throw new FileNotFoundException("Fail to find dependency",fileName);
                }
                return string.Empty;
            }
            return found.CopyTo(runtimeFile.FullName, true).FullName;
        }
    }
}
