/*
 * POST request to /operations with a JSON body holding the nullable ids, plus the fields inherited
 * from the authorization base.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Operation
{
    [RequestData("/operations", "POST")]
    internal sealed class OperationRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body, RequestDataFormat = RequestDataFormat.Json)]
        public long?[] Ids { get; set; }
    }
}
