namespace Braletor.Goujianwu.Revit.Options
{
    /// <summary>
    /// How an MEP curve is broken; the defaults split it at the point with no gap.
    /// </summary>
    public class BreakMEPCurveOptions
    {
    }
}
