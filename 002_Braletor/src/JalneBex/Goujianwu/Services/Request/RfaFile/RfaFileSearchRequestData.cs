using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    /// <summary>
    ///     <para>
    ///         RFA构件搜索请求数据。
    ///     </para>
    /// </summary>
    internal abstract class RfaFileSearchRequestData : RfaFileListRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "keyword")]
        internal string Keyword { get; set; }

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
            // Keyword is compared too, so two searches that differ only in keyword are treated as
            // different requests.
            var other = obj as RfaFileSearchRequestData;
            return other != null && Equals(other);
        }

        private bool Equals(RfaFileSearchRequestData other)
        {
            // string.Equals is used so two null keywords count as equal without a null
            // dereference.
            return RevitVersion == other.RevitVersion && CategoryId == other.CategoryId &&
                   string.Equals(Keyword, other.Keyword) && CurrentPage == other.CurrentPage &&
                   PageCapacity == other.PageCapacity;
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
                var hashCode = RevitVersion.GetHashCode();
                hashCode = (hashCode * 397) ^ CategoryId.GetHashCode();
                // A null keyword contributes 0, matching Equals treating two nulls as equal.
                hashCode = (hashCode * 397) ^ (Keyword?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ CurrentPage.GetHashCode();
                hashCode = (hashCode * 397) ^ PageCapacity.GetHashCode();
                return hashCode;
            }
        }
    }
}
