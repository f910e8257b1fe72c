/*
 * Base for handlers whose input is set through EventParameter before the event is raised, as the
 * service's parameterized Raise does.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.Galrovio.Revit.EventHandlers
{
    public abstract class ParameterizedExternalEventHandler<T> : LogObject, IExternalEventHandler
    {
        public T EventParameter { get; set; }
        public abstract void Execute(UIApplication app);
        public abstract string GetName();
    }
}
