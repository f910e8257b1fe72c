/*
 * Tracks a "cloudRename" analytics event with no payload. It ignores both the execution data and
 * the context, and it does nothing if AnalyzeService is null.
 */
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.CommandHandlers.Private
{
    class PrivateContentRenameAnalyzeHandler : PrivateContentAnalyzeHandlerBase
    {
        public override void Handle(ExecutionData data, IFileSystemContext context)
        {
            AnalyzeService?.Track("cloudRename", null);
        }
    }
}
