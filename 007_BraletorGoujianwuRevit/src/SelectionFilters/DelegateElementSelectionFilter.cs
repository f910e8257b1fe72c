/*
 * Adapts a predicate into a Revit selection filter: elements pass when the predicate returns true,
 * while every reference is refused.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace Braletor.Goujianwu.Revit.SelectionFilters
{
    /// <summary>
    /// Allows the elements the predicate accepts; references are not picked.
    /// </summary>
    public class DelegateElementSelectionFilter : ISelectionFilter
    {
        public DelegateElementSelectionFilter(Func<Element, bool> predicate)
        {
            Predicate = predicate;
        }

        private Func<Element, bool> Predicate { get; }

        public bool AllowElement(Element elem)
        {
            return Predicate(elem);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // Refusing all references blocks picking faces, edges or points.
            return false;
        }
    }
}
