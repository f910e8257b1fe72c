/*
 * Supplies the breadcrumb bar with two fixed navigation operations whose commands send the view
 * service to fixed local paths. The operation array and the view service are each created on first
 * use and then reused, so every GetOperations call returns the same array whatever context is
 * passed.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.FileSystem.Interfaces;
using Braletor.Goujianwu.UI.FileSystem.Services;

namespace Braletor.Goujianwu.UI.Services.Project
{
	internal class ProjectContentBeadCrumbFixedOperationService : BaseOperationService
	{
		private OperationEntity[] _crumbFixedOperations;
		private IViewService _viewService;

		public ProjectContentBeadCrumbFixedOperationService(ICommandProvider provider) : base(provider)
		{
		}

		public OperationEntity[] CrumbFixedOperations
		{
			get
			{
				return _crumbFixedOperations = _crumbFixedOperations ?? new[]
				{
					new OperationEntity
					{
						Name = "NavToLocalHome",
						Header = "本地构件",
						Command =
							new CommandEntity(new DelegateCommand(parameter =>
							{
								// The view service is resolved when a command runs, not when the
								// array is built.
								ViewService.ShowPath("/local/home");
							}))
					},
					new OperationEntity
					{
						Name = "NavToProjects",
						Header = "项目已载入构件",
						Command =
							new CommandEntity(new DelegateCommand(parameter =>
							{
								ViewService.ShowPath("/local/project/projects");
							}))
					}
				};
			}
		}

		public IViewService ViewService =>
			_viewService ?? (_viewService = Container.GetService<IViewService>());

		public override Task<OperationEntity[]> GetOperations(IFileSystemContext context)
		{
			try
			{
				return Task.FromResult(CrumbFixedOperations);
			}
			catch (Exception e)
			{
				// A failure while building the operations is logged and an empty array is returned
				// instead of a faulted task.
				Error(e);
				return Task.FromResult(new OperationEntity[] { });
			}
		}
	}
}
