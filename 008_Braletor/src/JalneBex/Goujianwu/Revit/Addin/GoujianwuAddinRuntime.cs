using System;
using System.Linq;
using System.IO;
using Braletor.JalneBex.Goujianwu.Revit.Addin.Windows;
using Braletor.JalneBex.Goujianwu.Revit.Addin.Logger;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin
{
    /// <summary>
    /// Address some configurations needed to load revit addin
    /// </summary>
    public class GoujianwuAddinRuntime
    {
        #region Static member

        /// <summary>
        /// Initialize the static instance of <see cref="GoujianwuAddinRuntime"/>
        /// </summary>
        /// <param name="revitVersion"><see cref="RevitVersion"/></param>
        public static void Initialize(string revitVersion)
        {
            CurrentRuntime = new GoujianwuAddinRuntime(revitVersion);

            // The log file sits under RuntimeFolder, so this reads the registry version and
            // creates the folder; it throws if the version key is missing.
            LogConfig.Config.CreateLogFile(CurrentRuntime.LogDir);
        }

        /// <summary>
        /// The current runtime for Goujianwu
        /// </summary>
        /// <returns></returns>
        public static GoujianwuAddinRuntime CurrentRuntime { get; private set; }

        #endregion
        private string _goujianwuVersion;
        private string _programPath;
        private string _runtimeFolder;
        private string _logPath;

        /// <summary>
        /// Private constructor
        /// </summary>
        private GoujianwuAddinRuntime(string version)
        {
            RevitVersion = version;
        }

        /// <summary>
        /// Version of Goujianwu install in the current machine
        /// </summary>
        public string GoujianwuVersion
        {
            get
            {
                // The registry is read again only while the cached value is empty, so a failed
                // read is retried on the next access.
                if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                {
                    _goujianwuVersion = RegistryManager.Manager.CurrentVersion;

                    if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                        throw new Exception("No registry key found!! Please consider to reinstall the product");
                }
                return _goujianwuVersion;
            }
        }

        /// <summary>
        /// Installed path of Goujianwu in the current machine
        /// </summary>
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

        /// <summary>
        /// The runtime folder used to store the files
        /// </summary>
        public string RuntimeFolder
        {
            get
            {
                // The path includes the product version, so each installed version keeps its own
                // copies; for version 1.2 this gives %TEMP%\Braletor\GJW\1.2\Plugin.
                if (string.IsNullOrWhiteSpace(_runtimeFolder))
                    _runtimeFolder = Path.Combine(Path.GetTempPath(), "Braletor", "GJW", GoujianwuVersion, "Plugin");

                // Checked on every access so a folder deleted while running is created again.
                if (!Directory.Exists(_runtimeFolder))
                    Directory.CreateDirectory(_runtimeFolder);

                return _runtimeFolder;
            }
        }

        private string LogDir
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_logPath))
                    _logPath = $"{RuntimeFolder}\\log";

                return _logPath;
            }
        }

        /// <summary>
        /// The version of the current Revit application
        /// </summary>
        public string RevitVersion { get; }

        /// <summary>
        /// Copy the file to the runtime folder if could find in the installed folder
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="ignoreOnFileNotFound">Whether to ignore the exception if can't find the file</param>
        /// <returns></returns>
        /// <exception cref="FileNotFoundException">Indicate the file can't be found in the installed folder</exception>
        public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false)
        {
            // A rooted path is reduced to its file name; only the name is searched for, never the
            // given location.
            string file = Path.IsPathRooted(fileName) ? Path.GetFileName(fileName) : fileName;

            if (string.IsNullOrWhiteSpace(file))
                return string.Empty;

            // Check if runtimefolder contins the file with the specified file name
            var runtimeFile = new FileInfo(Path.Combine(RuntimeFolder, file));
            // A file already in the runtime folder is returned as is, even if the installed copy
            // is newer.
            if (runtimeFile.Exists)
                return runtimeFile.FullName;

            // If no, try to find the file at current
            var originFolder = new DirectoryInfo(ProgramPath);
            // The whole install tree is searched; when several subfolders hold the same name,
            // whichever is enumerated first is used.
            var originFile = originFolder.EnumerateFiles(file, SearchOption.AllDirectories).FirstOrDefault();

            if (originFile == default(FileInfo))
            {
                if (!ignoreOnFileNotFound)
                    throw new FileNotFoundException("Fail to find dependency", fileName);

                return string.Empty;
            }

            // Overwrite is allowed so a file appearing between the check and the copy does not
            // stop it.
            return originFile.CopyTo(runtimeFile.FullName, true).FullName;
        }
    }
}
