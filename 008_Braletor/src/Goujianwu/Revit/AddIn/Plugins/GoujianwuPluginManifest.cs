/*
 * Describes a plugin as read from a JSON manifest file: an assembly path, an enabled flag, a name,
 * a priority and a comma-separated version list. Parse deserialises the file and anchors a
 * relative assembly path at the manifest's folder.
 */
using System;
using System.IO;
using System.Web.Script.Serialization;

namespace Braletor.Goujianwu.Revit.AddIn.Plugins
{
    public class GoujianwuPluginManifest
    {
        public string Assembly { get; set; }

        /// <summary>
        /// Stays true when the manifest omits the field, since the serializer only sets properties
        /// present in the text.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public string Name { get; set; }

        public int Priority { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// Splits on commas without trimming, so "2018, 2019" gives "2018" and " 2019"; null when
        /// Version is null.
        /// </summary>
        internal string[] Versions => Version?.Split(',');

        internal static GoujianwuPluginManifest Parse(FileInfo file)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(file.DirectoryName))
                    return null;

                var manifest =
                    new JavaScriptSerializer().Deserialize<GoujianwuPluginManifest>(
                        File.ReadAllText(file.FullName));

                // A manifest in folder D with Assembly "bin\Foo.dll" yields D\bin\Foo.dll; a
                // rooted path is kept as is.
                if (!Path.IsPathRooted(manifest.Assembly))
                    manifest.Assembly = Path.Combine(file.DirectoryName, manifest.Assembly);

                return manifest;
            }
            catch (Exception)
            {
                // Unreadable or malformed files, and a manifest with no Assembly value, end here
                // as null.
                return null;
            }
        }
    }
}
