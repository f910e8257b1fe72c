/*
 * Supplies the fixed breadcrumb entries for favorite content: one entry that, when run, asks the
 * view service to show the "/local/home" path. The entry array is built on first read and cached,
 * so every call of GetOperations returns that same instance whatever the context is. The view
 * service is resolved from the container only when the command first runs, not when the array is
 * built.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;
using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.UI.Services.Favorite
{
    internal class FavoriteContentBreadCrumbFixedOperationService
        : BaseOperationService
    {
        public FavoriteContentBreadCrumbFixedOperationService(ICommandProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// Built on first read and kept in the field; the command ignores its parameter.
        /// </summary>
        public OperationEntity[] CrumbFixedOperations => _crumbFixedOperations ?? (_crumbFixedOperations = new[]
                                                            {
                                                                new OperationEntity()
                                                                {
                                                                    Name = "NavToLocalHome",
                                                                    Header ="本地构件",
                                                                    Command = new CommandEntity(new DelegateCommand((parameter) =>
                                                                    {
                                                                        // ViewService is read here, at execution time, so
                                                                        // resolving the service is deferred until the entry
                                                                        // is actually used.
                                                                        ViewService.ShowPath("/local/home");
                                                                    }))
                                                                }
                                                            });

        private OperationEntity[] _crumbFixedOperations;
        private IViewService _viewService;

        /// <summary>
        /// Resolved from Container on first use and cached for later reads.
        /// </summary>
        public IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

        public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
        {
            try
            {
                // Callers share one cached array, so changing its entries changes them for every
                // later call.
                return Task.FromResult(this.CrumbFixedOperations);
            }
            catch(Exception exp)
            {
                // If building the array throws, the error is passed to Error and an empty array is
                // returned instead of a faulted task.
                Error(exp);
            }
            return Task.FromResult(new OperationEntity[] { });
        }
    }
}
