/*
 * PUT to "arrange/batch/category". The target category id goes in the query string and the base's
 * file id list in the body.
 */
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    [RequestData("arrange/batch/category", "PUT")]
    class PrivateRfaFileBatchMoveCategoryRequestData : RfaFileBatchRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.QueryString, Alias = "categoryId")]
        public int? CategoryId { get; set; }
    }
}
