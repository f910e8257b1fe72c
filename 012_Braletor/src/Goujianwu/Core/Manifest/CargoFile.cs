/*
 * Describes one manifest entry by name, digest and type. Equality and hashing use only FileName
 * and Digest, so two entries that differ only in FileType compare equal.
 */
namespace Braletor.Goujianwu.Core.Manifest
{
    public class CargoFile
    {
        public string Digest { get; set; }

        public string FileName { get; set; }

        public CargoFileType FileType { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is CargoFile file)
            {
                return Equals(file);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Combines the two string hashes using the multiplier 397; a null part counts as 0.
            return ((FileName?.GetHashCode() ?? 0) * 397) ^ (Digest?.GetHashCode() ?? 0);
        }

        protected bool Equals(CargoFile other)
        {
            return string.Equals(FileName, other.FileName) && string.Equals(Digest, other.Digest);
        }
    }
}
