using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Category
{
    /// <summary>
    ///     <para>
    ///         分类列表请求数据。
    ///     </para>
    /// </summary>
    internal abstract class CategoryRequestData : AuthenticationRequestData
    {
        /// <summary>
        /// RevitVersion is a plain int, so an unset value is sent as 0 rather than left out.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "moduleVersion")]
        public int RevitVersion { get; set; }

        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "parentId")]
        public int? ParentId { get; set; }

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
            var other = obj as CategoryRequestData;
            return other != null && Equals(other);
        }

        /// <summary>
        ///     Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        protected bool Equals(CategoryRequestData other)
        {
            // Both category endpoints derive from this class, so a public and a private request
            // with the same values compare equal.
            return RevitVersion == other.RevitVersion && ParentId == other.ParentId;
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
                // If ParentId is null the whole xor is null and the hash falls back to -1;
                // otherwise e.g. version 2018, parent 3 gives (2018*397) ^ 3.
                return ((RevitVersion*397) ^ ParentId) ?? -1;
            }
        }
    }
}
