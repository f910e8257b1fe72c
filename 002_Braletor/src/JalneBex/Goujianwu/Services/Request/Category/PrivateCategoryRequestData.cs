using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Request.Category
{
    /// <summary>
    ///     <para>
    ///         我的收藏夹中分类列表请求数据。
    ///     </para>
    /// </summary>
    [RequestData("category/arrange", "GET")]
    internal sealed class PrivateCategoryRequestData : CategoryRequestData
    {
    }
}
