using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    /// <summary>
    ///     <para>
    ///         RFA构件下载请求数据。
    ///     </para>
    /// </summary>
    [RequestData("downloads/{0}", "GET")]
    internal sealed class RfaFileDownloadRequestData : RfaFileRequestData
    {
        /// <summary>
        /// The int version is stored in a nullable property, so a download request always carries a
        /// version query value.
        /// </summary>
        public RfaFileDownloadRequestData(long? rfaFileId, int revitVersion) : base(rfaFileId)
        {
            RevitVersion = revitVersion;
        }
        /// <summary>
        ///     Revit的版本。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "version")]
        internal int? RevitVersion { get; }

        /// <summary>
        ///     Determines whether the specified <see cref="T:System.Object" /> is equal to the current
        ///     <see cref="T:RequestData" />.
        /// </summary>
        /// <returns>
        ///     true if the specified <see cref="T:System.Object" /> is equal to the current <see cref="T:RequestData" />
        ///     ; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current <see cref="T:RequestData" />. </param>
        public override bool Equals(object obj)
        {
            var other = obj as RfaFileDownloadRequestData;
            return other != null && Equals(other);
        }

        private bool Equals(RfaFileDownloadRequestData other)
        {
            // RfaFileId fills the {0} slot of "downloads/{0}"; together with the version it
            // identifies the request.
            return RfaFileId == other.RfaFileId && RevitVersion == other.RevitVersion;
        }

        /// <summary>
        ///     Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        ///     A hash code for the current <see cref="T:System.Object" />.
        /// </returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Example: id 5, version 2018 gives (5.GetHashCode()*397) ^ 2018; unchecked keeps
                // large ids from throwing on overflow.
                return (RfaFileId.GetHashCode() * 397) ^ RevitVersion.GetHashCode();
            }
        }
    }
}
