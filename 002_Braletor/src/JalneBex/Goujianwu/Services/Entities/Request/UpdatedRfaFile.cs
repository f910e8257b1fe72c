using Braletor.JalneBex.Goujianwu.Services.Entities.Response;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    /// <summary>
    ///     更新族文件
    /// </summary>
    internal class UpdatedRfaFile : RfaFileEntity
    {
    }
}
