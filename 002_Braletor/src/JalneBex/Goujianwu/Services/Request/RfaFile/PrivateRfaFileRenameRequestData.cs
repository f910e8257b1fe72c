/*
 * Builds a PUT to arrange/{0}/name that renames a stored RFA file; the file id goes to the base
 * class and the new name is sent as the body.
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    /// <summary>
    ///     <para>
    ///         RFA构件修改名称请求数据。
    ///     </para>
    /// </summary>
    [RequestData("arrange/{0}/name", "PUT")]
    internal sealed class PrivateRfaFileRenameRequestData : RfaFileRequestData
    {
        public PrivateRfaFileRenameRequestData(long? rfaFileId, string newName) : base(rfaFileId)
        {
            // NewName is get-only, so this constructor is the only place that can set it.
            NewName = newName;
        }

        /// <summary>
        ///     构件新名称。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public string NewName { get; }
    }
}
