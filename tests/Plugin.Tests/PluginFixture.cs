using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.Extensions;
using Braletor.Goujianwu.Revit.UI.Extensions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.RalreNix;
using Microsoft.Win32;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// Starts the main plugin over the Revit stand-in as the add-in does once Revit's application is initialized:
    /// the container holds Revit's application, the Revit UI and external events services, then the plugin's
    /// Initialize and Begin run. Before that, the content-server stand-in is started on a free 127.0.0.1 port
    /// (GOUJIANWU_SERVER points the Services' hosts at it) and the install values are written to a registry of the
    /// tests' own (Mono's MONO_REGISTRY_PATH), as the installer would.
    /// </summary>
    public sealed class PluginFixture : IDisposable
    {
        private const string Version = "plugin-tests";
        private readonly string _registry = Path.Combine(Path.GetTempPath(), "plugin-tests-registry");
        private readonly string _install = Path.Combine(Path.GetTempPath(), "plugin-tests-install");
        private readonly Process _server;
        private int _documents;

        public PluginFixture()
        {
            var baseDir = AppDomain.CurrentDomain.BaseDirectory;
            var port = FreePort();
            var exe = Path.Combine(baseDir, "GoujianwuServer.exe");
            var onMono = Type.GetType("Mono.Runtime") != null;
            _server = Process.Start(new ProcessStartInfo
            {
                FileName = onMono ? "mono" : exe,
                Arguments = (onMono ? "\"" + exe + "\" " : "") + port + " \"" + Path.Combine(baseDir, "Data") + "\"",
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            });
            _server.OutputDataReceived += (s, e) => { };
            _server.ErrorDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            _server.BeginErrorReadLine();
            BaseUrl = "http://127.0.0.1:" + port;
            WaitUntilListening();
            Environment.SetEnvironmentVariable("GOUJIANWU_SERVER", BaseUrl);

            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", _registry);
            Directory.CreateDirectory(_install);
            using (var key = Registry.LocalMachine.CreateSubKey(@"Software\Braletor\GJW"))
            {
                key.SetValue("Version", Version);
                key.SetValue("InstallLocation", _install);
            }

            // What the add-in's Bootstrapper.Start does for each plugin once Revit's application is initialized.
            // (Its type scan of a plugin assembly stops at the first type Mono cannot load, and this assembly's
            // WPF-typed classes are such types, so the plugin is started here as the Bootstrapper would.)
            Application = new Application("2020");
            ExternalEvent.CurrentApplication = UIApplication = new UIApplication(Application);
            Container.Singleton(Application);
            Container.Singleton(new UIApplication(Application));
            Container.UseRevitUI();
            Container.UseRevitServices();
            Assert.True(Plugin.Initialize(Container));
            Assert.True(Plugin.Begin(Container));
        }

        public GoujianwuPlugin Plugin { get; } = new GoujianwuPlugin();

        public Application Application { get; }

        public UIApplication UIApplication { get; }

        public string BaseUrl { get; }

        public IContainer Container => SimpleContainer.Container;

        public string DataFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

        /// <summary>The user opens a new (empty) project file; it becomes the active document.</summary>
        public Document OpenProject()
        {
            var file = Path.Combine(_install, "Project" + Interlocked.Increment(ref _documents) + ".rvt");
            File.WriteAllText(file, "");
            return UIApplication.OpenAndActivateDocument(file).Document;
        }

        public string Get(string path)
        {
            using (var client = new WebClient())
                return client.DownloadString(BaseUrl + path);
        }

        public void Dispose()
        {
            Plugin.End(Container);
            try
            {
                if (!_server.HasExited) _server.Kill();
            }
            catch (InvalidOperationException)
            {
            }
            foreach (var folder in new[] { _install, _registry, Path.Combine(Path.GetTempPath(), "Braletor", "GJW", Version) })
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private void WaitUntilListening()
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline)
            {
                if (_server.HasExited) throw new InvalidOperationException("GoujianwuServer exited with " + _server.ExitCode);
                try
                {
                    Get("/common/meta.json");
                    return;
                }
                catch (WebException e) when (e.Response != null)
                {
                    return;
                }
                catch (WebException)
                {
                    Thread.Sleep(200);
                }
            }
            throw new TimeoutException("GoujianwuServer did not answer on " + BaseUrl);
        }
    }

    [CollectionDefinition("Plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture>
    {
    }
}
