/*
 * Runs a search by refreshing the context's file system and then records the keyword and the
 * number of listed items as execution data. It is always executable, and its key is the predefined
 * Search name. A failure during the refresh or while reading the results is logged and shown as an
 * error notice.
 */
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Commands
{
    #region Data
    internal class PrivateSearchExecutionData : ExecutionData
    {
        public string Keyword { get; internal set; }

        public int ResultCount { get; internal set; }
    }

    #endregion

    #region Command

    internal class PrivateSearchCommand : FileSystemContextCommand
    {
        protected override bool CanExecute(IFileSystemContext context)
        {
            return true;
        }

        public override string GetCommandKey()
        {
            return PredefinedCommands.Search.Name();
        }

        protected override async Task Execute(string executionId, IFileSystemContext context)
        {
            try
            {
                // The keyword and count are read only after the refresh completes, so they
                // describe the new listing.
                await context.RefreshFileSystem();

                SetExecutionData(executionId, new PrivateSearchExecutionData
                {
                    Keyword = context.GetSearchKeyword(),
                    ResultCount = context.GetItems().Length,
                });
            }
            catch (Exception e)
            {
                Error(e);

                context?.GetViewService()?.NotifyError("搜索失败");
            }
        }
    }
    #endregion
}
