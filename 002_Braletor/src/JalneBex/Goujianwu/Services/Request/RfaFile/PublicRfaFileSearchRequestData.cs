using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.RfaFile
{
    /// <summary>
    ///     <para>
    ///         构件库中RFA构件搜索请求数据。
    ///     </para>
    /// </summary>
    [RequestData("modules/search", "GET", UsingCache = true)]
    internal sealed class PublicRfaFileSearchRequestData : RfaFileSearchRequestData
    {
    }
}
