/*
 * Describes one file by name, digest and type. Equality and hashing use only FileName and Digest,
 * so entries that differ only in FileType compare equal. The hash combines the two string hashes
 * using the multiplier 397, and a null part counts as 0.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public class GoujianwuFile
    {
        public string Digest { get; set; }

        public string FileName { get; set; }

        public GoujianwuFileType FileType { get; set; }

        public override bool Equals(object obj)
        {
            if (obj is GoujianwuFile file)
            {
                return Equals(file);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return ((FileName?.GetHashCode() ?? 0) * 397) ^ (Digest?.GetHashCode() ?? 0);
        }

        protected bool Equals(GoujianwuFile other)
        {
            return string.Equals(FileName, other.FileName) && string.Equals(Digest, other.Digest);
        }
    }
}
