using Autodesk.Revit.DB;

namespace Braletor.Goujianwu.Revit.SelectionFilters
{
    /// <summary>
    /// Allows the elements of class T.
    /// </summary>
    public class ElementClassSelectionFilter<T> : DelegateElementSelectionFilter where T : Element
    {
        public ElementClassSelectionFilter() : base(element => element is T)
        {
        }
    }
}
