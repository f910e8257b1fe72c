/*
 * Base for services that need Revit's UIApplication, which is fetched from the container on every
 * access rather than cached.
 */
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core;

namespace Braletor.RalreNix.Services
{
    public abstract class RevitService : RuntimeObject
    {
        protected UIApplication UIApp => Container.GetService<UIApplication>();
    }
}
