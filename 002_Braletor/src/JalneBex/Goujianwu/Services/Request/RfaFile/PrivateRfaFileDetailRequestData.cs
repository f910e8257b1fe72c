/*
 * Models a cached GET request for one RfaFile under the private path: the id goes to the base
 * class, and equality and hashing use only RfaFileId, so separate instances built for the same id
 * compare equal and hash alike.
 */
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    [RequestData("/private/{0}", "GET", UsingCache = true)]
    class PrivateRfaFileDetailRequestData : RfaFileRequestData
    {
        public PrivateRfaFileDetailRequestData(long? rfaFileId) : base(rfaFileId)
        {
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PrivateRfaFileDetailRequestData);
        }

        protected bool Equals(PrivateRfaFileDetailRequestData other)
        {
            return RfaFileId == other?.RfaFileId;
        }

        public override int GetHashCode()
        {
            return RfaFileId.GetHashCode();
        }

        public static bool operator ==(PrivateRfaFileDetailRequestData left, PrivateRfaFileDetailRequestData right)
        {
            // Static object.Equals checks references and nulls first, then calls the virtual
            // override, so this operator does not recurse.
            return Equals(left, right);
        }

        public static bool operator !=(PrivateRfaFileDetailRequestData left, PrivateRfaFileDetailRequestData right)
        {
            return !Equals(left, right);
        }
    }
}
