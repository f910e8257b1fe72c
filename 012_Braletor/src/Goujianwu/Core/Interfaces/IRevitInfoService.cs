/*
 * Declares the host-side view of open projects, categories and local content roots. It covers the
 * current project, one project or all open projects, category lookup by id or as a tree, and
 * adding, listing and removing favorite roots. Every query returns a ResultWrapper. Three events
 * report project changes, with the open and close events carrying an EntityId.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRevitInfoService
    {
        event EventHandler ProjectChanged;

        event EventHandler<EntityId> ProjectClosed;

        event EventHandler<EntityId> ProjectOpen;

        Task<ResultWrapper> AddLocalContentRoot(FavoriteContentRootEntity root);

        Task<ResultWrapper<ICategory>> GetCategoryById(EntityId id);

        /// <summary>
        /// Unlike AggregateCategoryTree in IProjectContentService, depth here is a plain int, so a
        /// level count must always be given.
        /// </summary>
        Task<ResultWrapper<ICategory>> GetCategoryTree(int depth);

        Task<ResultWrapper<ProjectEntity>> GetCurrentProject();

        Task<ResultWrapper<FavoriteContentRootEntity[]>> GetLocalContentRoots();

        /// <summary>
        /// familyProjectIncluded defaults to true when a caller omits it.
        /// </summary>
        Task<ResultWrapper<ProjectEntity[]>> GetOpenProjects(bool familyProjectIncluded = true);

        Task<ResultWrapper<ProjectEntity>> GetProject(EntityId id);

        Task<ResultWrapper> RemoveLocalContentRoot(FavoriteContentRootEntity root);
    }
}
