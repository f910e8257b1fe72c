/*
 * Contract for starting and ending work against a Revit application object.
 */
using Autodesk.Revit.ApplicationServices;

namespace Braletor.Goujianwu.Revit.Addin.Interfaces
{
    internal interface IBootstrapper
    {
        void End(Application application);

        void Start(Application application);
    }
}
