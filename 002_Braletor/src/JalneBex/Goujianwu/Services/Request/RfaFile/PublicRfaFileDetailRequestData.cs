/*
 * Models a cached GET request for one RfaFile under the public path: the base class holds the id,
 * and equality and hashing rely solely on RfaFileId, so requests for the same id match.
 */
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    [RequestData("/public/{0}", "GET", UsingCache = true)]
    class PublicRfaFileDetailRequestData : RfaFileRequestData
    {
        public PublicRfaFileDetailRequestData(long? rfaFileId) : base(rfaFileId)
        {
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PublicRfaFileDetailRequestData);
        }

        protected bool Equals(PublicRfaFileDetailRequestData other)
        {
            return RfaFileId == other?.RfaFileId;
        }

        public override int GetHashCode()
        {
            // Nullable long hashing gives 0 for a null id, which keeps equal requests hashing
            // alike.
            return RfaFileId.GetHashCode();
        }

        public static bool operator ==(PublicRfaFileDetailRequestData left, PublicRfaFileDetailRequestData right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PublicRfaFileDetailRequestData left, PublicRfaFileDetailRequestData right)
        {
            return !Equals(left, right);
        }
    }
}
