using System;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Core.Interfaces
{
    /// <summary>
    /// Raised when a content of a project is being placed into it: the project, the content and
    /// the id of the family symbol being placed.
    /// </summary>
    public class ProjectContentPlacingIntoProjectEventArgs : EventArgs
    {
        public ProjectContentPlacingIntoProjectEventArgs(ProjectEntity project, ProjectContentEntity content, EntityId symbolId)
        {
            Project = project;
            Content = content;
            SymbolId = symbolId;
        }

        public ProjectContentEntity Content { get; }

        public ProjectEntity Project { get; }

        public EntityId SymbolId { get; }
    }
}
