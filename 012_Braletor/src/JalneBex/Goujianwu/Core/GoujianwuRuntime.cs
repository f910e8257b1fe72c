/*
 * Holds per-process runtime data: the Revit version passed to Initialize, plus the installed
 * version and install location, which are read from the registry on first use. From the version it
 * derives a per-version runtime folder under the temp path and a log file name. Initialize must
 * run first, because CurrentRuntime is null until then, and it creates the log file in the runtime
 * folder. CopyFileToRuntimeFolder copies dependencies from the install tree into the runtime
 * folder. The static constructor turns on unsafe HTTP header parsing by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Reflection;
using Braletor.JalneBex.Goujianwu.Core.Utilities;
using Braletor.JalneBex.Goujianwu.Tools.Logger;

namespace Braletor.JalneBex.Goujianwu.Core
{
    public class GoujianwuRuntime
    {
        static GoujianwuRuntime()
        {
            // Runs once, before the type is first used, so the setting takes effect before
            // Initialize runs.
            EnableUnsafeHeaderParsing();
        }

        private GoujianwuRuntime()
        {
        }

        public static GoujianwuRuntime CurrentRuntime { get; private set; }

        private string _goujianwuVersion;
        public string GoujianwuVersion
        {
            get
            {
                // A blank value counts as unset, so a blank registry value is read again on every
                // access and then throws.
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


        private string _logPath;
        /// <summary>
        /// The name is fixed on first read. For example, date text in LogConfig's format and
        /// process id 1234 give "GoujianwuLog-[&lt;date&gt;]-[1234].log" inside RuntimeFolder, and
        /// later reads reuse that name even after the date changes.
        /// </summary>
        public string LogPath => string.IsNullOrWhiteSpace(_logPath) ? (_logPath = Path.Combine(RuntimeFolder, $"GoujianwuLog-[{DateTime.Now.ToString(LogConfig.Config.DateFormat)}]-[{System.Diagnostics.Process.GetCurrentProcess().Id}].log")) : _logPath;
        

        private string _programPath;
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

        public int RevitVersion { get; private set; }

        
        private string _runtimeFolder;
        public string RuntimeFolder
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_runtimeFolder))
                {
                    // Per-version folder under the user temp path, for example
                    // "<temp>\Braletor\GJW\<version>\Plugin". Reading it needs GoujianwuVersion,
                    // so it throws when the registry value is missing.
                    _runtimeFolder = Path.Combine(Path.GetTempPath(), "Braletor", "GJW", GoujianwuVersion, "Plugin");
                }
                // This check runs on every read, so the folder is created again if it was deleted
                // while the program was running.
                if (!Directory.Exists(_runtimeFolder))
                {
                    Directory.CreateDirectory(_runtimeFolder);
                }
                return _runtimeFolder;
            }
        }


        public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound=false)
        {
            // A rooted path is reduced to its file name, so "C:\x\a.dll" and "a.dll" both map to
            // "a.dll".
            var uniqueFileName = Path.IsPathRooted(fileName) ? Path.GetFileName(fileName) : fileName;
            if (string.IsNullOrWhiteSpace(uniqueFileName))
            {
                return string.Empty;
            }
            var runtimeDependency = new FileInfo(Path.Combine(RuntimeFolder, uniqueFileName));
            // An existing copy is returned as it is, without comparing it to the installed file.
            if (runtimeDependency.Exists)
            {
                return runtimeDependency.FullName;
            }

            var programFolder = new DirectoryInfo(ProgramPath);
            // Searches the whole install tree and takes the first match, so when several files
            // share the name, the one chosen depends on enumeration order.
            var programDependency = programFolder.EnumerateFiles(uniqueFileName, SearchOption.AllDirectories).FirstOrDefault();
            if (programDependency == null)
            {
                if (!ignoreOnFileNotFound)
                {
                    throw new FileNotFoundException("Fail to find dependency", fileName);
                }
                return string.Empty;
            }
            // Copies with overwrite, then returns the path of the copy in the runtime folder.
            return programDependency.CopyTo(runtimeDependency.FullName, true).FullName;
        }


        public static bool EnableUnsafeHeaderParsing()
        {
            // Each lookup returns false when a member is missing, so on a framework without these
            // internal members nothing changes.
            var netAssembly = Assembly.GetAssembly(typeof(SettingsSection));
            if (netAssembly == null)
            {
                return false;
            }

            var netSettingsType = netAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
            if (netSettingsType == null)
            {
                return false;
            }

            // Reads the non-public static Section property to get the current network settings
            // object.
            var settings = netSettingsType.InvokeMember("Section", BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.NonPublic, null, null, new object[] { });
            if (settings == null)
            {
                return false;
            }

            var useUnsafeHeaderParsing = netSettingsType.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
            if (useUnsafeHeaderParsing == null)
            {
                return false;
            }

            // Sets the private instance field on that object, which has the same effect as
            // useUnsafeHeaderParsing in the configuration file.
            useUnsafeHeaderParsing.SetValue(settings, true);
            return true;
        }

        public static void Initialize(int revitVersion)
        {
            // Each call replaces CurrentRuntime with a new object, which drops the cached registry
            // values and log path.
            CurrentRuntime = new GoujianwuRuntime
            {
                RevitVersion = revitVersion
            };

            // Reading RuntimeFolder needs the registry version, so Initialize throws when that
            // value is missing, after CurrentRuntime has already been set.
            LogConfig.Config.CreateLogFile(CurrentRuntime.RuntimeFolder);
        }
    }
}
