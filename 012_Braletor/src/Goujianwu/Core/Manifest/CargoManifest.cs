/*
 * Holds a manifest's file list and converts it to and from JSON through JsonHelper. Read returns
 * null both for a missing file and for a file that fails to load, logging only the failure, so
 * callers must check for null.
 */
using System.Collections.Generic;
using System.IO;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Text;

namespace Braletor.Goujianwu.Core.Manifest
{
    public class CargoManifest
    {
        public static string ManifestName { get; } = "manifest.json";

        public IList<CargoFile> Files { get; set; }

        public static CargoManifest Read(string manifestPath)
        {
            try
            {
                return File.Exists(manifestPath) ? JsonHelper.Helper.Deserialize<CargoManifest>(File.ReadAllText(manifestPath)) : null;
            }
            catch (System.Exception ex)
            {
                LogManager.Manager.GetLogger<CargoManifest>().Error($"Cannot read manifest file from [{manifestPath}],{ex}");
            }
            return null;
        }

        public void Save(string manifestPath)
        {
            JsonHelper.Helper.Serialize(this, manifestPath);
        }

        /// <summary>
        /// Writes into the given directory under the fixed name manifest.json.
        /// </summary>
        public void SaveAs(string dir)
        {
            Save(Path.Combine(dir, ManifestName));
        }
    }
}
