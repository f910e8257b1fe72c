/*
 * Records a "cloudComponentQuery" analytics event for private search executions. The event carries
 * the current page, the pattern, the file type and the folder taken from the context.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using System;

namespace Braletor.Goujianwu.UI.CommandHandlers.Private
{
    class PrivateContentSearchAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                // Any other kind of execution data is skipped without tracking.
                if (!(data is PrivateSearchExecutionData))
                    return;

                var options = context?.GetOptions();

                // Each field is null-propagated, so a missing context produces ownCount 0 with the
                // other fields null. Any exception raised while gathering them is passed to Error
                // rather than thrown.
                AnalyzeService?.Track("cloudComponentQuery", new
                {
                    ownCount = context?.GetItemsTotalCount() ?? 0,
                    query = options?.Pattern,
                    fileType = ((Goujianwu.Core.Entities.Domain.FileType?)(options?.FileType))?.ToValueString(),
                    page = options?.Page?.Page,
                    pageCapacity = options?.Page?.PageCapacity,
                    currentFolderId = context?.GetCurrentDirectory()?.Id?.AsInt64()
                });
            }
            catch (Exception e) { Error(e); }
        }
    }
}
