/*
 * Lists the files of an upgrade package and reads or writes that list as JSON through the helper.
 */
using System;
using System.IO;
using Braletor.JalneBex.Upgrade.Logger;
using Braletor.JalneBex.Upgrade.Text.JsonHelper;

namespace Braletor.JalneBex.Upgrade.Entities {
    public class CargoManifest {
        public static string ManifestName { get; } = "manifest.json";
        public System.Collections.Generic.IList<CargoFile> Files { get; set; }

        public static CargoManifest Read(string manifestPath) {
            try {
                // A missing file and a failed read both return null, so callers must check for it.
                return File.Exists(manifestPath) ? Helper.DeserializeFromFile<CargoManifest>(manifestPath) : null;
            }
            catch (Exception e) {
                LogManager.Manager.GetLogger<CargoManifest>().Error($"Cannot read manifest file from [{manifestPath}],{e}");
                return null;
            }
        }

        public void Save(string manifestPath) {
            Helper.Serialize(this, manifestPath);
        }

        public void SaveAs(string dir) {
            // Writes into dir under the fixed name manifest.json, where Save takes a full path
            // instead.
            Helper.Serialize(this, Path.Combine(dir, ManifestName));
        }
    }
}
