/*
 * Adds the Revit services to a container, mapping IExternalEventService to ExternalEventService
 * through the container's Singleton registration extension.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Tools.IoC.Interfaces;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.BelbeNo;
using Braletor.Goujianwu.Tools.IoC.Extensions;

namespace Braletor.Galrovio.Revit.Extensions
{
    public static class ContainerExtensions
    {
        public static void UseRevitServices(this IContainer container)
        {
            container.Singleton<IExternalEventService, ExternalEventService>();
        }
    }
}
