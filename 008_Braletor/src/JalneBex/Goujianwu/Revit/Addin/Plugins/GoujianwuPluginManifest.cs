using System;
using System.IO;
using System.Reflection;
using System.Web.Script.Serialization;
using Autodesk.Revit.ApplicationServices;

namespace Braletor.JalneBex.Goujianwu.Revit.Addin.Plugins
{
    /// <summary>
    /// The manifest of Goujianwu plugins
    /// </summary>
    public class GoujianwuPluginManifest
    {
        /// <summary>
        /// The name of <see cref="Name"/>
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The version of <see cref="GoujianwuPluginManifest"/> supported
        /// </summary>
        /// <remarks>The version format should be comobination of revit version and goujianwu product version, like 16.0.0.114,17.0.0.110</remarks>
        public string Version { get; set; }

        /// <summary>
        /// The full path or simple file name
        /// </summary>
        /// <remarks>If the assembly is not rooted, it is resolved against the folder of the manifest file</remarks>
        public string Assembly { get; set; }

        /// <summary>
        /// Indicate the priority of the plugin
        /// </summary>
        /// <remarks>
        /// The plugin with smaller priority will be included first,
        /// If two or more plugins have same priority, Goujianwu might include the plugin firstly found
        /// </remarks>
        public int Priority { get; set; }

        /// <summary>
        /// The separated version returned by <see cref="Version"/>
        /// </summary>
        internal string[] Versions => Version.Split(',');

        /// <summary>
        /// Parse the manifest file object into C# managed object
        /// </summary>
        /// <param name="file"><see cref="FileInfo"/></param>
        /// <returns></returns>
        internal static GoujianwuPluginManifest Parse(FileInfo file)
        {
            try
            {
                // Without a directory a relative Assembly could not be resolved, so such manifests
                // are rejected.
                if (string.IsNullOrWhiteSpace(file.DirectoryName)) return null;

                var data = new JavaScriptSerializer().Deserialize<GoujianwuPluginManifest>(File.ReadAllText(file.FullName));

                // If do not root, default return to the same foler as manifest file
                if (!Path.IsPathRooted(data.Assembly))
                    data.Assembly = Path.Combine(file.DirectoryName, data.Assembly);

                return data;
            }
            catch (Exception)
            {
                // Unreadable or malformed JSON gives null, so callers must skip such manifests.
                return null;
            }
        }
    }
}
