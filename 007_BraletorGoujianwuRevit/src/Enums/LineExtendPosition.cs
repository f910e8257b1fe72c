namespace Braletor.Goujianwu.Revit.Enums
{
    /// <summary>
    /// Which end of a line LineExtensions.Extend moves.
    /// </summary>
    public enum LineExtendPosition
    {
        Start,
        End,
        Both
    }
}
