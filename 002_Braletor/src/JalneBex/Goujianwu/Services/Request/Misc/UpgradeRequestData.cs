using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Misc
{
    /// <summary>
    ///     <para>
    ///         客户端更新版本请求数据。
    ///     </para>
    /// </summary>
    [RequestData("upgrade", "GET", UsingCache = false)]
    internal sealed class UpgradeRequestData : RequestData
    {
        /// <summary>
        ///     客户端的版本。
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "desktopVersion")]
        internal string Version { get; set; }
    }
}
