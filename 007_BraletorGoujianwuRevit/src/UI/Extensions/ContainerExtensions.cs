using Braletor.Goujianwu.Revit.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Extensions;
using Braletor.Goujianwu.Tools.IoC.Interfaces;

namespace Braletor.Goujianwu.Revit.UI.Extensions
{
    public static class ContainerExtensions
    {
        /// <summary>
        /// Registers the Revit main window and the command observer; the observer needs the
        /// UIApplication registered before it is first resolved.
        /// </summary>
        public static void UseRevitUI(this IContainer container)
        {
            container.Singleton(() => new RevitWindow());
            container.Singleton<ICADCommandObserver, CADCommandObserver>();
        }
    }
}
