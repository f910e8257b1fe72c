using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Options
{
    /// <summary>
    /// How the curves of type T connected to an element are searched; the defaults follow every
    /// fitting on the way.
    /// </summary>
    public class SearchConnectedMEPCurveOptions<T> where T : MEPCurve
    {
    }
}
