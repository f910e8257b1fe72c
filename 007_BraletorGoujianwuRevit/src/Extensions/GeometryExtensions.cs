using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.Extensions
{
    public static class GeometryExtensions
    {
        /// <summary>
        /// The objects of the geometry of type T.
        /// </summary>
        public static IEnumerable<T> Filter<T>(this GeometryElement geometryElement) where T : GeometryObject
        {
            return geometryElement.OfType<T>();
        }
    }
}
