/*
 * POST to "sourceFile/process/status" sending an array of source file ids as the body under the
 * alias "sourceFileIds".
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Tools.Rest;
namespace Braletor.JalneBex.Goujianwu.Services.Request.Upload
{
    [RequestData("sourceFile/process/status", "POST")]
    class RfaSourceFileProcessStatusRequestData : AuthenticationRequestData
    {
        [RequestDataProperty(Alias = "sourceFileIds", RequestDataType = RequestDataType.Body)]
        internal long[] SourceFileIds { get; set; }
    }
}
