using Braletor.JalneBex.Goujianwu.Services.Request.Authentication;
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Misc
{
    /// <summary>
    ///     <para>
    ///         动态加载界面数据请求。
    ///     </para>
    /// </summary>
    [RequestData("ribbon/configuration", "GET")]
    internal class DynamicUIRequestData : AuthenticationRequestData
    {
    }
}
