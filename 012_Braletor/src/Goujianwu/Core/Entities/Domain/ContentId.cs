/*
 * Value-style identifier for a content item: equality, hash and text all come from Id, while
 * ThumbnailUri is carried along but ignored by comparisons.
 */
namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class ContentId
    {
        #region Constructor

        public ContentId(long contentId)
        {
            Id = contentId;
        }

        #endregion

        #region Properties

        public long Id { get; }

        public string ThumbnailUri { get; set; }

        #endregion

        #region Override Methods

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a subclass never equals a plain
            // ContentId with the same Id.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((ContentId)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            // Prints just the number, e.g. Id 42 gives "42".
            return Id.ToString();
        }

        #endregion

        #region Functions

        protected bool Equals(ContentId other)
        {
            return Id == other.Id;
        }
        #endregion

        #region Operators

        public static bool operator ==(ContentId left, ContentId right)
        {
            // object.Equals handles nulls first: two nulls are equal, one null is not, otherwise
            // the overridden Equals runs.
            return Equals(left, right);
        }

        public static bool operator !=(ContentId left, ContentId right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
