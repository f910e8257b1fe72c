/*
 * Compares Revit elements by ElementId, so sets and dictionaries treat two Element objects with
 * one id as the same element.
 */
using Autodesk.Revit.DB;

namespace Braletor.RalreNix.Recent
{
    internal class ElementEqualityComparer : System.Collections.Generic.IEqualityComparer<Element>
    {
        public bool Equals(Element x, Element y)
        {
            if (x == null && y == null) {
                return true;
            }
            if (x == null || y == null) {
                return false;
            }
            return x.Id.Equals(y.Id);
        }

        public int GetHashCode(Element obj)
        {
            // Equal ids share an IntegerValue, which keeps the hash consistent with Equals.
            return obj.Id.IntegerValue;
        }
    }
}
