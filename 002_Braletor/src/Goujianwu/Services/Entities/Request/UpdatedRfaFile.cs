using Braletor.Goujianwu.Core.Entities.Business.Family;

namespace Braletor.Goujianwu.Services.Entities.Request
{
    /// <summary>
    ///     更新族文件
    /// </summary>
    internal class UpdatedRfaFile : RfaFileEntity
    {
    }
}
