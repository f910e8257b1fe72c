using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Revit.AddIn;
using Braletor.Goujianwu.Revit.Addin.Extensions;

namespace Braletor.Goujianwu.Revit.Addin
{
    /// <summary>
    /// The class GoujianwuRevitAddin.addin names. The add-in folder is copied to the runtime folder, where the
    /// bootstrapper loads the plugins from; the bootstrapper starts once Revit's application is initialized (its
    /// sender is the Application) and ends at shutdown.
    /// </summary>
    public class Entry : IExternalApplication
    {
        private readonly Bootstrapper _bootstrapper = new Bootstrapper();
        private Application _application;

        public Result OnStartup(UIControlledApplication application)
        {
            new DirectoryInfo(Path.GetDirectoryName(GetType().Assembly.Location))
                .Copy(GoujianwuAddInRuntime.CurrentRuntime.RuntimeFolder);
            AssemblyLoader.Loader.Start();
            application.ControlledApplication.ApplicationInitialized +=
                (sender, args) => _bootstrapper.Start(_application = (Application) sender);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            _bootstrapper.End(_application);
            AssemblyLoader.Loader.Complete();
            return Result.Succeeded;
        }
    }
}
