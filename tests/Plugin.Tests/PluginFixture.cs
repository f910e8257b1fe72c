using System;
using System.IO;
using System.Net;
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
using Tests.Shared;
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
        private readonly ContentServer _server = new ContentServer();
        private int _documents;

        public PluginFixture()
        {
            _server.Start();
            InstallValues.UseRegistry(_registry);
            InstallValues.Write(Version, _install);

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

        public string BaseUrl => _server.BaseUrl;

        public IContainer Container => SimpleContainer.Container;

        public string DataFolder => ContentServer.DataFolder;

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
            _server.Dispose();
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
    }

    [CollectionDefinition("Plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture>
    {
    }
}
