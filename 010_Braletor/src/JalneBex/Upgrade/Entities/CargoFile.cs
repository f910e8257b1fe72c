/*
 * Describes one packaged file by name, digest and type, with value equality so that matching
 * entries compare and hash alike.
 */
using System;
using System.Dynamic;

namespace Braletor.JalneBex.Upgrade.Entities {
    public class CargoFile {
        public override bool Equals(object obj) {
            var f = obj as CargoFile;
            return f != null && Equals(f);
        }
        public string FileName { get; set; }
        public string Digest { get; set; }
        public CargoFileType FileType { get; set; }

        protected bool Equals(CargoFile other) {
            // FileType plays no part here, so entries that differ only in type are equal.
            return string.Equals(FileName, other.FileName) && string.Equals(Digest, other.Digest);
        }

        public override int GetHashCode() {
            // A null field hashes as 0.
            var hashCode = FileName?.GetHashCode() ?? 0;
            hashCode = (hashCode * 397) ^ (Digest?.GetHashCode() ?? 0);

            return hashCode;
        }
    }
}
