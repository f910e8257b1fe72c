namespace Braletor.JalneBex.Goujianwu.Revit.Addin
{
    /// <summary>
    /// The revit version information
    /// </summary>
    public enum RevitVersion
    {
        /// <summary>
        /// Other members use the release year as their numeric value.
        /// </summary>
        Invalid = -1,

        Revit2014 = 2014,

        Revit2015 = 2015,

        Revit2016 = 2016,

        Revit2017 = 2017,

        Revit2018 = 2018,
    }
}
