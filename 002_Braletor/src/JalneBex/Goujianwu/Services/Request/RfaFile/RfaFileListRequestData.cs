using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    /// <summary>
    ///     <para>
    ///         RFA构件列表请求数据。
    ///     </para>
    /// </summary>
    internal abstract class RfaFileListRequestData : AuthenticationRequestData
    {
        /// <summary>
        ///     Revit的版本。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "version")]
        internal int? RevitVersion { get; set; }

        /// <summary>
        ///     类别ID。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "categoryId")]
        internal int? CategoryId { get; set; }

        /// <summary>
        ///     当前页。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "pageNo")]
        internal int? CurrentPage { get; set; }

        /// <summary>
        ///     每页容量。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "pageSize")]
        internal int? PageCapacity { get; set; } = 30;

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
            // A search request is also an RfaFileListRequestData, so this cast accepts it too; the
            // comparison then ignores Keyword.
            var other = obj as RfaFileListRequestData;
            return other != null && Equals(other);
        }

        private bool Equals(RfaFileListRequestData other)
        {
            // Only the four query values take part; the nonce and Authorization header differ on
            // every instance and are left out so equal queries compare equal.
            return RevitVersion == other.RevitVersion && CategoryId == other.CategoryId &&
                   CurrentPage == other.CurrentPage && PageCapacity == other.PageCapacity;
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
                // Unchecked lets the multiply by 397 wrap instead of throwing; a null nullable
                // hashes as 0.
                var hashCode = RevitVersion.GetHashCode();
                hashCode = (hashCode * 397) ^ CategoryId.GetHashCode();
                hashCode = (hashCode * 397) ^ CurrentPage.GetHashCode();
                // PageCapacity defaults to 30, so two requests that never set it still agree here.
                hashCode = (hashCode * 397) ^ PageCapacity.GetHashCode();
                return hashCode;
            }
        }
    }
}
