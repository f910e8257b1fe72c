using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Avtivity
{
    /// <summary>
    ///     邀请码
    /// </summary>
    [RequestData("activity/invite", "PUT")]
    internal sealed class InviteCodeRequestData : AuthenticationRequestData
    {
    
        /// <summary>
        ///     邀请码
        /// </summary>
        [RequestDataProperty(Alias = "inviteCode", RequestDataType = RequestDataType.Body)]
        internal string InviteCode { get; set; }
    }
}
