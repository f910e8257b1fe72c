using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Braletor.Goujianwu.Tools.Revit.RevitAddinDetector
{
    /// <summary>
    /// Lists the add-ins Revit loads, from the .addin manifests in the machine's and the user's
    /// Autodesk\Revit\Addins\&lt;version&gt; folders.
    /// </summary>
    public static class RevitAddinDetector
    {
        /// <summary>
        /// The add-ins of the given Revit release, such as "2019". A manifest that cannot be read
        /// is skipped.
        /// </summary>
        public static IEnumerable<Addin> GetAllAddins(string revitVersion)
        {
            var folders = new[] { Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolder.ApplicationData }
                .Select(folder => Path.Combine(Environment.GetFolderPath(folder), "Autodesk", "Revit", "Addins", revitVersion))
                .Where(Directory.Exists);
            var addins = new List<Addin>();
            foreach (var file in folders.SelectMany(folder => Directory.GetFiles(folder, "*.addin")))
            {
                try
                {
                    addins.AddRange(XDocument.Load(file).Root.Elements("AddIn").Select(addin => new Addin
                    {
                        AddInId = (string)addin.Element("AddInId") ?? (string)addin.Element("ClientId"),
                        Assembly = (string)addin.Element("Assembly"),
                        FullClassName = (string)addin.Element("FullClassName"),
                        Name = (string)addin.Element("Name") ?? (string)addin.Element("Text"),
                        Type = (string)addin.Attribute("Type"),
                        VendorId = (string)addin.Element("VendorId")
                    }));
                }
                catch (Exception e) when (e is XmlException || e is IOException || e is UnauthorizedAccessException)
                {
                }
            }
            return addins;
        }
    }
}
