/*
 * Holds the file list of an upgrade package and moves it to and from a JSON file through the
 * default serializer. Read returns null both when the file is absent and when reading or
 * deserializing fails, reporting only the failure case to an error logger. Save and SaveAs let any
 * exception reach the caller.
 */
using System.Collections.Generic;
using System.IO;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;

namespace Braletor.JalneBex.Upgrade.Manifest
{
    public class CargoManifest
    {
        /// <summary>
        /// Manifest文件名
        /// </summary>
        public static string ManifestName { get; } = "manifest.json";

        /// <summary>
        /// Manifest的文件列表
        /// </summary>
        public IList<CargoFile> Files { get; set; }

        /// <summary>
        /// 通过Manifest文件的路径读取Manifest实体对象
        /// </summary>
        /// <param name="manifestPath"></param>
        /// <returns></returns>
        public static CargoManifest Read(string manifestPath)
        {
            try
            {
                // A missing file is not treated as an error; it yields null without logging.
                return File.Exists(manifestPath)
                    ? JsonSerializer.GetSerializer(JsonSerializeType.Default)
                        .Deserialize<CargoManifest>(File.ReadAllText(manifestPath))
                    : null;
            }
            catch (System.Exception e)
            {
                // The exception text, including its stack trace, is appended to the message along
                // with the path that was tried.
                LogManager.Manager.GetLogger<CargoManifest>().Error($"Cannot read manifest file from [{manifestPath}],{e}");
                return null;
            }
        }

        public void Save(string manifestPath)
        {
            File.WriteAllText(manifestPath,
                JsonSerializer.GetSerializer(JsonSerializeType.Default)
                    .Serialize(this));
        }

        public void SaveAs(string dir)
        {
            // SaveAs takes a directory and always writes under the fixed ManifestName, replacing
            // any manifest already there.
            Save(Path.Combine(dir, ManifestName));
        }
    }
}
