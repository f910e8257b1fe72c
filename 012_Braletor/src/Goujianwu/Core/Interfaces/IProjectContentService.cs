/*
 * Declares the asynchronous contract for a project's contents: listing, fetching, naming, saving,
 * loading into a project and building a category tree. It also declares two events, one for
 * changes and one for placing content into a project. Contents are addressed either by a project
 * id plus a content id, or by a criteria entity. CanSave, LoadContent, RenameContent and
 * SaveContent return a plain bool, not a ResultWrapper.
 */
using Braletor.Goujianwu.Core.Entities.Project;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IProjectContentService
    {
        event EventHandler<EntityId> ContentChanged;

        event EventHandler<ProjectContentPlacingIntoProjectEventArgs> ContentPlacingIntoProject;

        /// <summary>
        /// depth is nullable, so a caller can pass null instead of a level count; what null means
        /// is left to the implementation.
        /// </summary>
        Task<ICategory> AggregateCategoryTree(EntityId projectId, int? depth);

        Task<bool> CanSave(ProjectContentEntity content);

        Task<ProjectContentEntity> GetContent(EntityId projectId, EntityId contentId);

        /// <summary>
        /// Names of the project's contents matching the criteria, so a new name can be checked
        /// against them.
        /// </summary>
        Task<IEnumerable<string>> GetContentNames(EntityId projectId, ListProjectContentCriteriaEntity criteria);

        Task<ProjectContentEntityCollection> GetContents(EntityId projectId, ListProjectContentCriteriaEntity criteria);

        /// <summary>
        /// targetProjectId is passed apart from the content, naming the project the content is
        /// loaded into.
        /// </summary>
        Task<bool> LoadContent(ProjectContentEntity content, EntityId targetProjectId);

        Task<bool> RenameContent(ProjectContentEntity content, string name);

        Task<bool> SaveContent(ProjectContentEntity content, string filePath);
    }
}
