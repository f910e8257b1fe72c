namespace Braletor.Goujianwu.Tools.Revit.RevitFileSSViewer.Enums
{
    /// <summary>
    /// Revit file format releases; each value equals its release year, -1 marks an unrecognized
    /// file.
    /// </summary>
    public enum RevitVersion
    {
        Invalid = -1,
        Revit2010 = 2010,
        Revit2011 = 2011,
        Revit2012 = 2012,
        Revit2013 = 2013,
        Revit2014 = 2014,
        Revit2015 = 2015,
        Revit2016 = 2016,
        Revit2017 = 2017,
        Revit2018 = 2018,
        Revit2019 = 2019,
        Revit2020 = 2020,
        Revit2021 = 2021,
        Revit2022 = 2022,
        Revit2023 = 2023,
        Revit2024 = 2024,
        Revit2025 = 2025
    }
}
