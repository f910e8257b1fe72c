/*
 * Tracks a "cloudComponentShare" event for a shared private item.
 */
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Private
{
    class PrivateContentShareAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            // When the data is not share data, or the item is not a FileItem, the event is still
            // tracked with a null argument.
            object argument = null;

            if (data is PrivateContentShareExecutionData shareData &&
                shareData.Item is FileItem fileItem)
                argument = new { componentId = (long?)fileItem.Id?.AsInt64() };

            AnalyzeService?.Track("cloudComponentShare", argument);
        }
    }
}
