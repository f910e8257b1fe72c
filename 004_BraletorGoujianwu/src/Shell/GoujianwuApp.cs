/*
 * Serves as the runtime for the hosting application: it reads the product version and install
 * folder from the registry, and derives a per-version temp folder for logs, cached metadata and
 * copied dependencies. Initialize registers the core services and this instance as IRuntime, then
 * the global metadata and machine information, then runs the initializers queued through
 * RegisterInitializer, and finally sends an analytics event. Version, install path, runtime path
 * and log path are read lazily and kept in fields, so once a value is found it is not looked up
 * again for that instance. The static constructor turns on lenient HTTP header parsing before any
 * instance exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Configuration;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Config;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Utilities;
using Braletor.Goujianwu.Services.Extensions;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.OS;
using Braletor.Goujianwu.Tools.Revit;
using Braletor.Goujianwu.Tools.Revit.RevitAddinDetector;
using Braletor.Goujianwu.Tools.Serialization;
using Braletor.Goujianwu.UI.Extensions;

namespace Braletor.Goujianwu.Shell {
    public class GoujianwuApp : IServiceInitializer, IRuntime {
        /// <summary>
        /// Runs once before the type is first used; the result of EnableUnsafeHeaderParsing is
        /// ignored, so a failed switch goes unnoticed.
        /// </summary>
        static GoujianwuApp() {
            EnableUnsafeHeaderParsing();
        }

        private string _goujianwuVersion;
        private string _logPath;
        private string _metaCachePath;
        private string _programPath;
        private string _runtimePath;

        public GoujianwuApp(string hostingApp, string hostingAppVersion) {
            HostingApp = hostingApp;
            HostingAppVersion = hostingAppVersion;
        }

        private List<IServiceInitializer> InitializerList { get; } = new List<IServiceInitializer>();

        private string GoujianwuVersion {
            get {
                // A missing or blank registry version throws instead of being cached, so every
                // later access repeats the lookup and throws again until the value exists.
                if (string.IsNullOrWhiteSpace(_goujianwuVersion)) {
                    _goujianwuVersion = RegistryManager.Manager.CurrentVersion;
                    if (string.IsNullOrWhiteSpace(_goujianwuVersion))
                        throw new Exception("No registry key found! Please consider to reinstall the product");
                }
                return _goujianwuVersion;
            }
        }

        private string HostingApp { get; }

        private string HostingAppVersion { get; }

        /// <summary>
        /// Built with a forward slash on top of RuntimePath, so the first access also resolves the
        /// version and creates the runtime folder.
        /// </summary>
        private string MetaCachePath => _metaCachePath ?? (_metaCachePath = RuntimePath + "/meta.json");

        /// <summary>
        /// Resolves to %TEMP%\Braletor\GJW\&lt;version&gt;\Plugin and recreates it if it was
        /// deleted. It shares _runtimePath and logic with GetRuntimePath, so keep both in step.
        /// </summary>
        private string RuntimePath {
            get {
                if (string.IsNullOrWhiteSpace(_runtimePath))
                    _runtimePath = Path.Combine(Path.GetTempPath(), "Braletor", "GJW", GoujianwuVersion, "Plugin");
                if (!Directory.Exists(_runtimePath))
                    Directory.CreateDirectory(_runtimePath);
                return _runtimePath;
            }
        }

        public string CopyFileToRuntimeFolder(string fileName, bool ignoreOnFileNotFound = false) {
            // A rooted path is cut to its file name, e.g. C:\libs\dep.dll becomes dep.dll; a
            // relative name is kept as given.
            var file = Path.IsPathRooted(fileName) ? Path.GetFileName(fileName) : fileName;
            if (string.IsNullOrWhiteSpace(file)) return string.Empty;
            var destFile = new FileInfo(Path.Combine(RuntimePath, file));
            // An existing copy is returned as it is, without comparing it to the installed file,
            // so the first copy made for a version keeps being reused.
            if (destFile.Exists)
                return destFile.FullName;

            var path = new DirectoryInfo(GetInstallationPath());
            // Searches every subfolder of the install path and keeps the first match the
            // enumeration yields when several folders hold a file of that name.
            var source = path.EnumerateFiles(file, SearchOption.AllDirectories).FirstOrDefault();
            if (source == null) {
                if (!ignoreOnFileNotFound) throw new FileNotFoundException("Fail to find dependency", fileName);
                return string.Empty;
            }

            return source.CopyTo(destFile.FullName, true).FullName;
        }

        public string GetAppName() {
            return HostingApp;
        }

        public string GetAppVersion() {
            return HostingAppVersion;
        }

        public string GetGoujianwuVersion() {
            return GoujianwuVersion;
        }

        public string GetInstallationPath() {
            if (string.IsNullOrWhiteSpace(_programPath)) {
                _programPath = RegistryManager.Manager.InstallLocation;
                if (string.IsNullOrWhiteSpace(_programPath))
                    throw new Exception("No registry key found! Please consider to reinstall the product");
            }
            return _programPath;
        }

        public string GetLogPath() {
            // Fixed on the first call from the current time in the configured date format and the
            // process id, e.g. process 4120 gives GoujianwuLog-[<date>]-[4120].log, so each
            // process writes its own log.
            if (string.IsNullOrWhiteSpace(_logPath))
                _logPath = Path.Combine(RuntimePath,
                    string.Format("GoujianwuLog-[{0}]-[{1}].log", DateTime.Now.ToString(LogConfig.Config.DateFormat), Process.GetCurrentProcess().Id));
            return _logPath;
        }

        public string GetRuntimePath() {
            if (string.IsNullOrWhiteSpace(_runtimePath))
                _runtimePath = Path.Combine(Path.GetTempPath(), "Braletor", "GJW", GoujianwuVersion, "Plugin");
            if (!Directory.Exists(_runtimePath))
                Directory.CreateDirectory(_runtimePath);
            return _runtimePath;
        }

        public string GetManifestPath() {
            // Joined with a backslash rather than Path.Combine, and throws like
            // GetInstallationPath when the install location is missing.
            return GetInstallationPath() + "\\manifest.json";
        }

        public void Initialize(IContainer container) {
            // These registrations come first because GetGlobalMeta below resolves
            // IStaticFileService from the container.
            container.UseGarvaVel();
            container.UseGoujianwuServices();
            container.Singleton<IRuntime>(this);
            // GetGlobalMeta returns null when both the download and the cached copy fail.
            container.Singleton(GetGlobalMeta(container.GetService<IStaticFileService>()));
            container.Singleton(GetMachineInformation());
            // Queued initializers run after the built-in registrations so they can resolve them;
            // an initializer added after this call never runs.
            InitializerList.ForEach(x => x.Initialize(container));
            container.InjectProperties(this);
            try {
                // The analytics call is wrapped so that a failure is only printed to the console
                // and never stops initialization.
                container.GetService<IAnalyzeService>().SendUIEvent(new UIEventEntity {
                    Event = "Initialize",
                    Path = "GoujianwuApp_Initialized"
                });
            }
            catch (Exception e) {
                Console.WriteLine(e);
            }
        }

        public void RegisterInitializer(IServiceInitializer initializer) {
            // Only initializers added before Initialize take part, because the list is walked just
            // once, there.
            InitializerList.Add(initializer);
        }

        private static bool EnableUnsafeHeaderParsing() {
            // Each reflection step returns false if the internal type, the static Section property
            // or the private useUnsafeHeaderParsing field is absent, leaving the setting
            // unchanged.
            var settingsAssembly = Assembly.GetAssembly(typeof(SettingsSection));
            if (settingsAssembly == null) return false;
            var type = settingsAssembly.GetType("System.Net.Configuration.SettingsSectionInternal");
            if (type == null) return false;
            var instance = type.InvokeMember("Section",
                BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetProperty, null, null, new object[] { });
            if (instance == null) return false;
            var useUnsafeHeaderParsing = type.GetField("useUnsafeHeaderParsing", BindingFlags.NonPublic | BindingFlags.Instance);
            if (useUnsafeHeaderParsing == null) return false;
            // Sets the flag on the shared instance returned by Section, so it applies to
            // System.Net requests made later in the process.
            useUnsafeHeaderParsing.SetValue(instance, true);
            return true;
        }

        private GlobalMeta GetGlobalMeta(IStaticFileService staticFileService) {
            try {
                using (var wc = new WebClient()) {
                    // Fetches the remote meta.json from the address the static file service builds
                    // and decodes it as UTF-8.
                    var data = Encoding.UTF8.GetString(wc.DownloadData(staticFileService.GetStaticFile(@"/common/meta.json")));
                    if (!string.IsNullOrWhiteSpace(data)) {
                        var meta = JsonSerializer.GetSerializer().Deserialize<GlobalMeta>(data);
                        // The cache write runs in a task that is not awaited, so the metadata is
                        // returned without waiting on disk and write errors are not observed here.
                        Task.Factory.StartNew(() => {
                            File.WriteAllText(MetaCachePath, data);
                        });
                        return meta;
                    }
                    // An empty body throws so that control falls through to the cached copy.
                    throw new Exception();
                }
            }
            catch (Exception) {
                // Any download, decode or parse failure falls back to the last cached file; if
                // that file is missing or unreadable the result is null.
                try {
                    return JsonSerializer.GetSerializer().Deserialize<GlobalMeta>(File.ReadAllText(MetaCachePath));
                }
                catch (Exception) {
                    return null;
                }
            }
        }

        public MachineInformation GetMachineInformation() {
            return new MachineInformation {
                AppInfo = RevitInstallationDetector.GetAllInstalledRevit().Select(v => $"Revit{v}").ToArray(),
                MachineCode = MachineIdentification.CalculateMachineIdentification(),
                Resolution = "[" + string.Join(",", Machine.ScreenResolutions().Select(size => $"\"{size.Width}x{size.Height}\"")) + "]",
                DesktopVersion = GoujianwuVersion,
                Addins = RevitAddinDetector.GetAllAddins(GetAppVersion()),
                Os = $"{WindowsRegistry.OsVersion} x{(Environment.Is64BitOperatingSystem ? 64 : 32)}"
            };
        }
    }
}
