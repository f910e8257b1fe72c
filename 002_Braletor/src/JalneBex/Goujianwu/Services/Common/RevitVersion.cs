/*
 * Supported host versions; each value equals the number in its name.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    public enum RevitVersion
    {
        Revit2014 = 2014,

        Revit2015 = 2015,

        Revit2016 = 2016,

        Revit2017 = 2017,

        Revit2018 = 2018
    }
}
