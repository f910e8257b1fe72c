/*
 * GET to "upload/check" sending a file name and its MD5 as the "name" and "md5" query values. It
 * uses the same fields as UploadPolicyRequestData but leaves UsingCache unset.
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Upload
{
    [RequestData("upload/check", "GET")]
    class UploadCheckRequestData : AuthenticationRequestData
    {
        [RequestDataProperty(Alias = "name", RequestDataType = RequestDataType.QueryString)]
        internal string Name { get; set; }
        [RequestDataProperty(Alias = "md5", RequestDataType = RequestDataType.QueryString)]
        internal string Md5 { get; set; }
    }
}
