/*
 * Checks which plugins the fixture's manifests start for a given Revit version, and in what order,
 * by reading the names that each plugin's Begin and End append to the shared Recorder.Events list.
 */
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Revit.Addin;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Xunit;

namespace AddIn.Tests
{
    [Collection("AddIn")]
    public class AddInTests
    {
        public AddInTests()
        {
            // Recorder is static and shared by the whole collection, so each test empties it
            // first; otherwise a test would also see the events of the test before it.
            Recorder.Events.Clear();
        }

        [Fact]
        public void ManifestWithoutTheRevitVersionIsSkipped()
        {
            new Bootstrapper().Start(new Application("2016"));
            Assert.Contains("Revit2016.Begin", Recorder.Events);
            Assert.DoesNotContain("Middle.Begin", Recorder.Events);
        }

        [Fact]
        public void PluginsRunInPriorityOrderPastABrokenManifest()
        {
            new Bootstrapper().Start(new Application("2018"));

            // The exact list shows priority order: First (1), Middle (5), Last (9); Disabled,
            // Revit2016 and the Broken.gp manifest add nothing.
            Assert.Equal(new[] { "First.Begin", "Middle.Begin", "Last.Begin" }, Recorder.Events);
        }

        [Fact]
        public void APluginWhoseConstructorThrowsLeavesTheOthersRunning()
        {
            new Bootstrapper().Start(new Application("2021"));

            // Throwing (priority 3, Revit 2021 only) would fall between First and Last; Middle is
            // missing because its manifest names only 2018 and 2019.
            Assert.Equal(new[] { "First.Begin", "Last.Begin" }, Recorder.Events);
        }

        [Fact]
        public void EntryStartsThePluginsWithRevitsApplicationAndEndsThem()
        {
            var application = new Application("2018");
            var uiApplication = new UIControlledApplication(application);
            var entry = new Entry();

            Assert.Equal(Result.Succeeded, entry.OnStartup(uiApplication));
            // ApplicationInitialized is raised here, as RevitHost does once every add-in has
            // started, before the Begin events are checked.
            application.RaiseApplicationInitialized();
            Assert.Equal(new[] { "First.Begin", "Middle.Begin", "Last.Begin" }, Recorder.Events);
            Assert.Same(application, SimpleContainer.Container.GetService<Application>());

            Assert.Equal(Result.Succeeded, entry.OnShutdown(uiApplication));
            // Skip(3) passes over the three Begin events, so the End events are expected in the
            // same priority order.
            Assert.Equal(new[] { "First.End", "Middle.End", "Last.End" }, Recorder.Events.Skip(3));
        }
    }
}
