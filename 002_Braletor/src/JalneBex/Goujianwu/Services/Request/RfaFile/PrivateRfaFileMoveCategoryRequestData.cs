/*
 * PUT to "arrange/{0}/category" with UsingCache false, sending the nullable category id as the
 * body.
 */
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    [RequestData("arrange/{0}/category", "PUT", UsingCache = false)]
    class PrivateRfaFileMoveCategoryRequestData : RfaFileRequestData
    {
        /// <summary>
        /// rfaFileId goes to RfaFileRequestData's constructor; categoryId may be null.
        /// </summary>
        public PrivateRfaFileMoveCategoryRequestData(long? rfaFileId, int? categoryId) : base(rfaFileId) { CategoryId = categoryId; }
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public int? CategoryId { get; set; }
    }
}
