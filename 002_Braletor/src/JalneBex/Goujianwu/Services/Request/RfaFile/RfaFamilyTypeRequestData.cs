/*
 * Builds a cached GET to metadata/{0}/familyType for one RFA file; equality and hashing use
 * RfaFileId alone.
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    /// <summary>
    ///     <para>
    ///         RFA构件具体信息请求数据。
    ///     </para>
    /// </summary>
    [RequestData("metadata/{0}/familyType", "GET", UsingCache = true)]
    internal sealed class RfaFamilyTypeRequestData : RfaFileRequestData
    {
        public RfaFamilyTypeRequestData(long? rfaFileId) : base(rfaFileId)
        {
        }

        public override bool Equals(object obj)
        {
            var other = obj as RfaFamilyTypeRequestData;
            // Only another RfaFamilyTypeRequestData can be equal; the cast makes Equals(other)
            // call the private overload below.
            return other != null && Equals(other);
        }

        private bool Equals(RfaFileRequestData other)
        {
            return RfaFileId == other.RfaFileId;
        }

        public override int GetHashCode()
        {
            // This hash uses RfaFileId alone, the same field Equals compares, so equal requests
            // hash alike.
            return RfaFileId.GetHashCode();
        }
    }
}
