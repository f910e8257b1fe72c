/*
 * Value key describing an icon request by parameter, square pixel size and colour, so that two
 * separately built requests compare and hash as equal.
 */
namespace Braletor.Goujianwu.UI.Entities
{
    public class IconOptions
    {
        internal IconOptions(object parameter, int size, string hex)
        {
            this.Parameter = parameter;
            this.Size = size;
            // Every '#' is removed, so "#3B3B3B" and "3B3B3B" give the same key; a null hex
            // throws.
            this.ColorHex = hex.Replace("#", "");
        }

        internal string ColorHex { get; }

        internal object Parameter { get; }

        internal int Size { get; }

        public override bool Equals(object obj)
        {
            var entity = obj as IconOptions;
            return entity != null && this.Equals(entity);
        }

        protected bool Equals(IconOptions other)
        {
            return Equals(this.Parameter, other.Parameter) && this.Size == other.Size && string.Equals(this.ColorHex, other.ColorHex);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = this.Parameter != null ? this.Parameter.GetHashCode() : 0;
                // Fields are folded with multiply-by-397 and XOR inside unchecked, so overflow
                // wraps; a null parameter or colour adds 0.
                hashCode = (hashCode * 397) ^ this.Size;
                hashCode = (hashCode * 397) ^ (this.ColorHex != null ? this.ColorHex.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            // For example, parameter "home", size 16 and colour "FF0000" give
            // "home-16x16-#FF0000".
            return $"{this.Parameter}-{this.Size}x{this.Size}-#{this.ColorHex}";
        }

        public static bool operator ==(IconOptions left, IconOptions right)
        {
            // object.Equals treats two nulls as equal before calling the override.
            return Equals(left, right);
        }

        public static bool operator !=(IconOptions left, IconOptions right)
        {
            return !Equals(left, right);
        }
    }
}
