/*
 * POST to "grant/access" with the machine information as body. It derives from RequestData
 * directly, not BaseRequestData.
 */
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    [RequestData("grant/access", "POST")]
    internal sealed class GrantAccessRequestData : RequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public MachineInformation MachineInfo { get; set; }
    }
}
