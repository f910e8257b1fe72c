/*
 * Another distinct type over ProjectContentOperationService, adding nothing; operations and
 * refresh subscriptions all come from the base.
 */
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Services.Project
{
    internal class ProjectContentContextMenuOperationService : ProjectContentOperationService
    {
        public ProjectContentContextMenuOperationService(ICommandProvider provider) : base(provider)
        {
        }
    }
}
