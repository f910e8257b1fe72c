/*
 * Holds a user id fixed at construction and a settable user name. Equality, hashing and the == and
 * != operators depend only on the id, so entries with the same id but different names compare
 * equal.
 */
using System;
using Braletor.Goujianwu.Tools.Serialization;
namespace Braletor.RalreNix.Schemas
{
    public class FamilyTrackInfo 
    {
        public FamilyTrackInfo(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }

        public string UserName { get; set; }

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

            // An exact runtime type match is required, so a derived instance never equals a base
            // instance with the same id.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((FamilyTrackInfo)obj);
        }

        public override int GetHashCode()
        {
            // A null id hashes to 0, matching Equals, which treats two null ids as equal.
            if (UserId == null)
            {
                return 0;
            }
            return UserId.GetHashCode();
        }

        public override string ToString()
        {
            return JsonSerializer.GetSerializer().Serialize(this);
        }

        protected bool Equals(FamilyTrackInfo other)
        {
            return string.Equals(UserId, other.UserId);
        }

        #region Operator

        public static bool operator ==(FamilyTrackInfo left, FamilyTrackInfo right)
        {

            // The static object.Equals returns true when both sides are null, false when only one
            // is, and otherwise calls the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(FamilyTrackInfo left, FamilyTrackInfo right)
        {

            return !Equals(left, right);
        }
        #endregion

    }
}
