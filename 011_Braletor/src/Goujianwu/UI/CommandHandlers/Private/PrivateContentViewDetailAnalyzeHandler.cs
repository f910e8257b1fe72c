/*
 * Tracks "visitCloudComponentDetail" when a private item's detail view is opened. The payload
 * carries the item's id, or null when the item or its id is absent.
 */
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using System;

namespace Braletor.Goujianwu.UI.CommandHandlers.Private
{
    sealed class PrivateContentViewDetailAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            try
            {
                // Other execution types are ignored, and any exception is handed to Error.
                if (!(data is ViewDetailExecutionData viewDetailArgs))
                    return;

                AnalyzeService?.Track("visitCloudComponentDetail", new { componentId = (long?)viewDetailArgs.Item?.Id?.AsInt64() });
            }
            catch (Exception e) { Error(e); }
        }
    }
}
