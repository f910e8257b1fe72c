/*
 * Reads and writes a JSON manifest that lists GoujianwuFile entries. ReadLocal loads from the
 * program's manifest path, and Save writes back to that same path. SaveAs writes a file named
 * manifest.json into a given folder.
 */
using Braletor.JalneBex.Goujianwu.Core.Folders;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.Tools.Text;
using System.IO;

namespace Braletor.JalneBex.Goujianwu.Core.Entities {

    public class GoujianwuManifest {

        public static string ManifestName { get; } = "manifest.json";

        public System.Collections.Generic.IList<GoujianwuFile> Files { get; set; }

        public static GoujianwuManifest ReadLocal() {
            var path = ProgramFolder.Default.Manifest;
            try {
                // A missing file and any read or parse failure both return null, the latter after
                // logging the path and exception, so callers must check for null.
                return File.Exists(path) ? JsonHelper.Helper.DeserializeFromFile<GoujianwuManifest>(path) : null;
            }
            catch (System.Exception ex) {
                LogManager.Manager.GetLogger<GoujianwuManifest>().Error($"Cannot read manifest file from [{path}],{ex}");
                return null;
            }
        }

        /// <summary>
        /// Write failures are not caught here and reach the caller.
        /// </summary>
        public void Save() {
            JsonHelper.Helper.Serialize(this, ProgramFolder.Default.Manifest);
        }

        public void SaveAs(string dir) {
            JsonHelper.Helper.Serialize(this, Path.Combine(dir, ManifestName));
        }
    }
}
