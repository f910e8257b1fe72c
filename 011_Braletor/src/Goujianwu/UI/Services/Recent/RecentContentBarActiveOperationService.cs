/*
 * Supplies the recent-content operation bar: while the context reports at least one selected item
 * it returns a single Remove operation at width 100, and otherwise it returns null.
 */
using Braletor.Goujianwu.Tools.Threading;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using Braletor.Goujianwu.UI.Views;
using System.Threading.Tasks;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Services.Recent
{
    internal class RecentContentBarActiveOperationService : BaseOperationService
    {
        private OperationEntity[] _operations;

        public RecentContentBarActiveOperationService(ICommandProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// The array is built on first use and cached, so every call with a selection returns the
        /// same array instance.
        /// </summary>
        private OperationEntity[] BarOperations => _operations ?? (_operations = new[]
        {
            GetOperation(PredefinedCommands.Remove, x =>
            {
                x.Width = 100;
            }),
        });

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            var selectedItems = context.GetSelectedItems();
            // A null array makes Length null, and null > 0 is false, so a null selection and an
            // empty one both reach the null result.
            if (selectedItems?.Length > 0)
            {
                return Task.FromResult(BarOperations);
            }

            return Task.FromResult((OperationEntity[])null);
        }
    }
}
