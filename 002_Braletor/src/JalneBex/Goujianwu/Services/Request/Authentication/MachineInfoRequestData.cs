/*
 * Builds a POST to machine/info whose body holds the machine information; it extends RequestData
 * directly, so it adds no nonce or Authorization header.
 */
using Braletor.JalneBex.Goujianwu.Services.Entities.Request;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

using RestSharp;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Authentication
{
    /// <summary>
    /// 多机授权
    /// </summary>
    [RequestData("machine/info", "POST")]
    internal sealed class MachineInfoRequestData : RequestData
    {
        /// <summary>
        /// 机器码
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public MachineInformation MachineInfo { get; set; }

        /// <summary>
        /// MachineInfo stays null until a caller sets it.
        /// </summary>
        public MachineInfoRequestData() { }
    }
}
