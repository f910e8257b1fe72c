/*
 * Immutable summary of a change to one project's contents, holding counts of added, changed and
 * deleted items, all set in the constructor.
 */
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public class ProjectContentChanged
    {
        public ProjectContentChanged(EntityId project, int addedCount, int changedCount,int deletedCount)
        {
            this.AddedCount = addedCount;
            this.ChangedCount = changedCount;
            this.DeletedCount = deletedCount;
            this.Project = project;
        }

        public int AddedCount { get; }

        public int ChangedCount { get; }

      
        public int DeletedCount { get; }

        public EntityId Project { get; }
    }
}
