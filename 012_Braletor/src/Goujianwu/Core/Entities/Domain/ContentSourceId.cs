/*
 * Value type wrapping a long content source id, with equality, hashing and text based solely on
 * Id.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public struct ContentSourceId
    {
        #region Constructor

        public ContentSourceId(long id)
        {
            Id = id;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The default value of the struct, such as an unset field, has Id 0.
        /// </summary>
        public long Id { get; }

        #endregion

        #region Functions

        public bool Equals(ContentSourceId other)
        {
            return Id == other.Id;
        }

        #endregion

        #region Override

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // A null, or any object other than a boxed ContentSourceId, compares unequal; a boxed
            // one is unboxed and compared by Id.
            return obj is ContentSourceId && Equals((ContentSourceId)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public static bool operator ==(ContentSourceId left, ContentSourceId right)
        {
            // Both operators call the typed Equals directly, so no boxing takes place.
            return left.Equals(right);
        }

        public static bool operator !=(ContentSourceId left, ContentSourceId right)
        {
            return !left.Equals(right);
        }

        public override string ToString()
        {
            return Id.ToString();
        }

        #endregion
    }
}
