/*
 * Provides two fixed breadcrumb entries for the project content view. One navigates to the local
 * favorites path and the other to the path of components loaded into projects. Both operations are
 * created once and shared. The view service they navigate with is resolved from the container only
 * when first needed.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.Services.Project
{
    [ImplementLog]
    internal class ProjectContentBreadCrumbFixedOperationService : BaseOperationService
    {
        /// <summary>
        /// Cache for CrumbFixedOperations, built on first read and returned on every later call.
        /// </summary>
        private OperationEntity[] _crumbFixedOperations;
        /// <summary>
        /// Cached IViewService, filled by the ViewService property on first use.
        /// </summary>
        private IViewService _viewService;

        public ProjectContentBreadCrumbFixedOperationService(ICommandProvider provider) : base(provider)
        {
        }

        public OperationEntity[] CrumbFixedOperations => _crumbFixedOperations ?? (_crumbFixedOperations =
                                                             new[]
                                                             {
                                                                 new OperationEntity
                                                                 {
                                                                     Name = "NavToLocalHome", 
                                                                     Header = "本地构件", 
                                                                     Command = new CommandEntity(new DelegateCommand(
                                                                         parameter =>
                                                                         {
                                                                             // The command parameter is ignored. ViewService is
                                                                             // read when the command runs, not when the entry is
                                                                             // built, so the container lookup happens on the
                                                                             // first click.
                                                                             ViewService.ShowPath("/private/favorite", null);
                                                                         }))
                                                                 },
                                                                 new OperationEntity
                                                                 {
                                                                     Name = "NavToProjects", 
                                                                     Header = "项目已载入构件", 
                                                                     Command = new CommandEntity(new DelegateCommand(
                                                                         parameter =>
                                                                         {
                                                                             // Same pattern as the entry above, using the
                                                                             // projects path.
                                                                             ViewService.ShowPath("/private/local/project/projects", null);
                                                                         }))
                                                                 }
                                                             });

        /// <summary>
        /// Resolved once and kept; later reads reuse the same instance.
        /// </summary>
        public IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            try
            {
                // The context is ignored. The try block covers the lazy construction on the first
                // call.
                return Task.FromResult(CrumbFixedOperations);
            }
            catch (Exception ex)
            {
                Error(ex);
                // On failure an empty array is returned. The cache stays unset, so the next call
                // tries to build it again.
                return Task.FromResult(new OperationEntity[0]);
            }
        }
    }
}
