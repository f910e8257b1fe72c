/*
 * Holds the contents, save path and project of a save-as run; all three are set once in the
 * constructor and exposed through get-only properties.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.UI.FileSystem.Entities;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class ProjectContentSaveAsExecutionData : ExecutionData
    {
        #region Construct

        /// <summary>
        /// Arguments are stored as given, without null checks.
        /// </summary>
        public ProjectContentSaveAsExecutionData(ProjectContentEntity[] contents, string savePath,
            ProjectEntity project)
        {
            Contents = contents;
            SavePath = savePath;
            Project = project;
        }

        #endregion

        #region Property

        public ProjectContentEntity[] Contents { get; }
        public ProjectEntity Project { get; }
        public string SavePath { get; }

        #endregion
    }
}
