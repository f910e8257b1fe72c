/*
 * GET to "upload/policy" with the same "name" and "md5" query values as the upload check. Unlike
 * the check, UsingCache is set to false.
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Upload
{
    [RequestData("upload/policy", "GET", UsingCache = false)]
    class UploadPolicyRequestData : AuthenticationRequestData
    {
        [RequestDataProperty(Alias = "name", RequestDataType = RequestDataType.QueryString)]
        internal string Name { get; set; }
        [RequestDataProperty(Alias = "md5", RequestDataType = RequestDataType.QueryString)]
        internal string Md5 { get; set; }
    }
}
