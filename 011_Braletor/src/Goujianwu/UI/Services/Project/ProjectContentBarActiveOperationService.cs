/*
 * Reuses ProjectContentOperationService unchanged under a separate type; every operation and
 * refresh subscription comes from the base.
 */
using Braletor.Goujianwu.UI.FileSystem.Interfaces;

namespace Braletor.Goujianwu.UI.Services.Project
{
    internal class ProjectContentBarActiveOperationService : ProjectContentOperationService
    {
        public ProjectContentBarActiveOperationService(ICommandProvider provider) : base(provider)
        {
        }
    }
}
