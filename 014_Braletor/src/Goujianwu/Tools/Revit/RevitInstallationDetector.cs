using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Tools.Revit
{
    /// <summary>
    /// Finds the installed Revit releases from the subkeys of HKLM\SOFTWARE\Autodesk\Revit, whose
    /// names carry the release year, such as "Autodesk Revit 2016" or "2019".
    /// </summary>
    public static class RevitInstallationDetector
    {
        private const string RevitKey = @"SOFTWARE\Autodesk\Revit";

        /// <summary>
        /// Release years in ascending order; empty when Revit is not installed.
        /// </summary>
        public static IEnumerable<int> GetAllInstalledRevit()
        {
            var view = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Default;
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            using (var revit = machine.OpenSubKey(RevitKey))
            {
                if (revit == null)
                {
                    return Enumerable.Empty<int>();
                }
                return revit.GetSubKeyNames()
                    .Select(name => Regex.Match(name, @"\b(20\d{2})\b"))
                    .Where(match => match.Success)
                    .Select(match => int.Parse(match.Groups[1].Value))
                    .Distinct()
                    .OrderBy(year => year)
                    .ToList();
            }
        }
    }
}
