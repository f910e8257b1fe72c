/*
 * Gives the add-in one lazily created runtime object that holds its installed version and paths.
 * The version and install location come from the registry manager and are cached once they are
 * non-blank. A blank reading throws, and the next access reads again. The runtime folder depends
 * on the version and lives under the temp directory; the resolver, bootstrapper and logger all
 * build on it.
 */
using System;
using System.IO;
using Braletor.Goujianwu.Revit.AddIn.Windows;

namespace Braletor.Goujianwu.Revit.AddIn
{
    public class GoujianwuAddInRuntime
    {
        private static GoujianwuAddInRuntime _runtime;
        private string _goujianwuVersion;
        private string _logPath;
        private string _programPath;
        private string _runtimeFolder;

        private GoujianwuAddInRuntime()
        {
        }

        public static GoujianwuAddInRuntime CurrentRuntime
        {
            get { return _runtime ?? (_runtime = new GoujianwuAddInRuntime()); }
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
                        throw new Exception("No registry key found!! Please consider to reinstall the product");
                    }
                }
                return _goujianwuVersion;
            }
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
                    // For a version of 1.2 this gives %TEMP%\Braletor\GJW\1.2\Plugin.
                    _runtimeFolder = Path.Combine(Path.GetTempPath(), "Braletor", "GJW", GoujianwuVersion, "Plugin");
                }
                // This is checked on every access, so a folder removed while running is created
                // again.
                if (!Directory.Exists(_runtimeFolder))
                {
                    Directory.CreateDirectory(_runtimeFolder);
                }
                return _runtimeFolder;
            }
        }

        private string LogDirectory
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_logPath))
                {
                    // Only the path is built here; the logs folder itself is not created.
                    _logPath = Path.Combine(RuntimeFolder, "logs");
                }
                return _logPath;
            }
        }
    }
}
