/*
 * Describes one packaged upgrade file by its relative name, digest and target kind. Two entries
 * are equal when both FileName and Digest match ordinally; FileType plays no part in equality or
 * hashing.
 */
namespace Braletor.JalneBex.Upgrade.Manifest
{
    public class CargoFile
    {
        /// <summary>
        /// 文件的MD5编码，用于升级时的文件比较。
        /// </summary>
        public string Digest { get; set; }

        /// <summary>
        /// 文件相对路径，用于保持升级后文件的结构一致，也包括待升级文件列表。
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 升级后文件所在的目录。
        /// </summary>
        public CargoFileType FileType { get; set; }

        public override bool Equals(object obj)
        {
            var file = obj as CargoFile;
            return file != null && Equals(file);
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiplication wrap on overflow instead of throwing.
            unchecked
            {
                var result = FileName?.GetHashCode() ?? 0;
                // Multiplying by 397 before the XOR makes the order matter, so swapped name and
                // digest values rarely produce the same hash.
                result = (result * 397) ^ (Digest?.GetHashCode() ?? 0);
                return result;
            }
        }

        protected bool Equals(CargoFile other)
        {
            return string.Equals(FileName, other.FileName) && string.Equals(Digest, other.Digest);
        }
    }
}
