using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Internal
{
    /// <summary>
    /// The state of one search for connected curves: the elements walked through to reach the
    /// current one, and the curves found so far.
    /// </summary>
    internal class SearchConnectedMEPCurveContext<T> where T : MEPCurve
    {
        public Stack<Element> Route { get; } = new Stack<Element>();

        public List<T> Curves { get; } = new List<T>();
    }
}
