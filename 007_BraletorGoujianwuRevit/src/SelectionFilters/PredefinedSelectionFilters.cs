/*
 * Shared ready-made selection filters: one accepting every element, and one each for cable trays,
 * ducts and pipes by class test.
 */
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI.Selection;

namespace Braletor.Goujianwu.Revit.SelectionFilters
{
    public static class PredefinedSelectionFilters
    {
        /// <summary>
        /// Each filter is created once when the class initializes and is shared by all callers.
        /// </summary>
        public static ISelectionFilter AllowAllSelectionFilter { get; } = new DelegateElementSelectionFilter(element => true);

        public static ISelectionFilter CableTraySelectionFilter { get; } = new ElementClassSelectionFilter<CableTray>();

        public static ISelectionFilter DuctSelectionFilter { get; } = new ElementClassSelectionFilter<Duct>();

        public static ISelectionFilter PipeSelectionFilter { get; } = new ElementClassSelectionFilter<Pipe>();
    }
}
