/*
 * Turns the execution data of finished private-content commands into analytics events. Each
 * handler first checks that the data is its own command's type and returns early otherwise. It
 * then calls Track on the analytics service, which it resolves through the base class. Paste is
 * reported as a move or as a copy, depending on where its items came from. Open-directory and
 * refresh both report a component query with the item count and the current filter. Exceptions
 * raised while building or sending an event are logged and not rethrown.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using System;

namespace Braletor.Goujianwu.UI.CommandHandlers.Private
{
    # region base

    /// <summary>
    /// Shared base for the analytics handlers. Subclasses implement Handle and reach the analytics
    /// service only through AnalyzeService.
    /// </summary>
    internal abstract class PrivateContentAnalyzeHandlerBase : Core.RuntimeObject, IExecutionDataHandler
    {
        protected PrivateContentAnalyzeHandlerBase()
        {

        }

        public abstract void Handle(ExecutionData data, IFileSystemContext context);

        /// <summary>
        /// Resolved from Container on every read and null when Container is null. Every caller uses
        /// ?., so tracking is skipped rather than throwing when no service is available.
        /// </summary>
        protected IAnalyzeService AnalyzeService => Container?.GetService<IAnalyzeService>();
    }

    #endregion

    #region Private

    internal class PrivateContentCopyToAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                // Execution data of any other type is ignored, so this handler only reports copy
                // commands.
                if (!(data is CopyToExecutionData executionData))
                {
                    return;
                }

                AnalyzeService?.Track("cloudCopyTo", new
                {
                    IsBatch = executionData.IsBatch
                });
            }
            catch (Exception e)
            {
                // Logged and swallowed so that an analytics failure does not surface to the
                // caller.
                Error(e);
            }
        }
    }

    internal class PrivateContentDeleteAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                if (!(data is DeleteExecutionData executionData))
                {
                    return;
                }

                AnalyzeService?.Track("cloudDelete", new
                {
                    IsBatch = executionData.IsBatch
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }

    internal class PrivateContentMakeDirectoryAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                if (!(data is MakeDirectoryExecutionData executionData))
                {
                    return;
                }

                // ParentFolderId is null when the execution data or its DirectoryId is null;
                // otherwise it is the id converted by AsInt64.
                AnalyzeService?.Track("newCloudFolder", new
                {
                    ParentFolderId = executionData?.DirectoryId?.AsInt64()
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }

    internal class PrivateContentMoveToAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                if (!(data is MoveToExecutionData executionData))
                {
                    return;
                }

                AnalyzeService?.Track("cloudMoveTo", new
                {
                    IsBatch = executionData.IsBatch
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }

    internal class PrivateContentOpenDirectoryAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                if (!(data is OpenDirectoryExecutionData executionData))
                {
                    return;
                }

                // Every access below is null-guarded. With a null context the event is still sent,
                // with a count of 0 and all conditions null.
                var options = context?.GetOptions();

                // FileType is the numeric filter passed through FromValueInt and then
                // ToValueString; it is null when FromValueInt yields null.
                AnalyzeService?.Track("cloudComponentQuery", new
                {
                    ItemTotalCount = context?.GetItemsTotalCount() ?? 0,
                    Condition = new
                    {
                        Keyword = options?.Pattern,
                        FileType = FileTypeExtensions.FromValueInt(options?.FileType)?.ToValueString(),
                        Page = options?.Page?.Page,
                        PageCapacity = options?.Page?.PageCapacity,
                        FolderId = context?.GetCurrentDirectory()?.Id?.AsInt64(),
                    },
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }


    internal class PrivateContentPasteAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                if (!(data is PasteExecutionData executionData))
                {
                    return;
                }

                //这个命令比较特殊，需要判断其来源
                if (executionData.IsFromCut ?? false)
                {
                    //需要判断多选
                    AnalyzeService?.Track("cloudMoveTo", new
                    { 
                        IsBatch = (executionData.SourceItems?.Length ?? 0) > 1
                    });
                }
                else if (executionData.IsFromCopied ?? false)
                {
                    // A paste reports the operation its source came from: cut as cloudMoveTo, copy
                    // as cloudCopyTo. IsBatch is true only for more than one source item, so 3
                    // items give true, while 1 item or a null array gives false. When neither flag
                    // is true, nothing is tracked.
                    AnalyzeService?.Track("cloudCopyTo", new
                    {
                        IsBatch = (executionData.SourceItems?.Length ?? 0) > 1
                    });
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }

    internal class PrivateContentRefreshCommandAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                if (!(data is RefreshExecutionData executionData))
                {
                    return;
                }

                // Unlike the open-directory handler, a null context stops here, so no query event
                // is sent without one.
                if (context == null)
                {
                    return;
                }

                var options = context.GetOptions();

                // FolderId is null in file type mode; otherwise it is the current directory's id.
                AnalyzeService?.Track("cloudComponentQuery", new
                {
                    ItemTotalCount = context.GetItemsTotalCount(),
                    Condition = new
                    {
                        Keyword = options?.Pattern,
                        FileType = FileTypeExtensions.FromValueInt(options?.FileType)?.ToValueString(),
                        Page = options?.Page?.Page,
                        PageCapacity = options?.Page?.PageCapacity,
                        FolderId = context.IsInFileTypeMode ? null : context.GetCurrentDirectory()?.Id?.AsInt64(),
                    },
                });
            }
            catch (Exception e)
            {
                Error(e);
            }
        }
    }

    #endregion
}
