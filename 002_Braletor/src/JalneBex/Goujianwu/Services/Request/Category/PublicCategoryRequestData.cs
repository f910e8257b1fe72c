using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Category
{
    /// <summary>
    ///     <para>
    ///         构件库中分类列表请求数据。
    ///     </para>
    /// </summary>
    [RequestData("category/modules", "GET", UsingCache = true)]
    internal sealed class PublicCategoryRequestData : CategoryRequestData
    {
    }
}
