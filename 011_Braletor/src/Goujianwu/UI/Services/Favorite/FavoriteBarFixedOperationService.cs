/*
 * Operation service for the fixed favorites bar, which offers no operations of its own but
 * supplies a custom header for the normalize command.
 */
using System.Threading.Tasks;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.Services.Favorite
{
    internal class FavoriteBarFixedOperationService : BaseOperationService
    {
        public FavoriteBarFixedOperationService(ICommandProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// Returns a fresh empty array on every call, never null, and ignores the context entirely.
        /// </summary>
        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            // 固定栏不提供任何操作
            return Task.FromResult(new OperationEntity[0]);
        }

        /// <summary>
        /// 如果键值对的key=normalize，显示“添加文件夹”
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        protected override string GetOperationHeader(PredefinedCommands operation)
        {
            if (operation == PredefinedCommands.Normalize) return "添加文件夹";
            // Every other command keeps the header chosen by the base service.
            return base.GetOperationHeader(operation);
        }
    }
}
