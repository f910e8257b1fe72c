/*
 * Tells whether a selection takes one item or several.
 */
namespace Braletor.Goujianwu.Revit.Enums
{
    public enum SelectionMode
    {
        Single,
        Multiple
    }
}
