/*
 * Each Revit release value equals its year; Invalid is -1.
 */
namespace Braletor.Goujianwu.Revit.AddIn
{
    public enum RevitVersion
    {
        Invalid = -1,
        Revit2014 = 2014,
        Revit2015 = 2015,
        Revit2016 = 2016,
        Revit2017 = 2017,
        Revit2018 = 2018,
        Revit2019 = 2019
    }
}
