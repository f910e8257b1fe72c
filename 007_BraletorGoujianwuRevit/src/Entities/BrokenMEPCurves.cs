/*
 * Pairs an MEP curve that was split with the new curve made from it; both references are fixed
 * once the pair is built.
 */
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Entities
{
    public class BrokenMEPCurves<T> where T : MEPCurve
    {
        internal BrokenMEPCurves(T original, T created)
        {
            Original = original;
            Created = created;
        }

        public T Created { get; }
        public T Original { get; }
    }
}
