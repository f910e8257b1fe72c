/*
 * Places a family picked from the recent list. It exits place mode, reports the UI event with the
 * family name, applies the content, raises the family's placed event, then sends a statistics
 * feedback entry. It is enabled only for a FamilyData parameter while a document is active. Each
 * stage has its own try/catch, because exceptions thrown after an await in this async void method
 * do not reach the base Execute handler.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Extensions;
using Braletor.Goujianwu.Revit.UI;
using Braletor.Goujianwu.Revit.UI.Extensions;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Core.Entities.Misc;
using Autodesk.Revit.DB;
using System;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.RalreNix.Commands
{
	internal class PlaceRecentFamilyCommand : GoujianwuButtonCommand
	{
		private IApplicationService _applicationService;
		private IContentApplyService _contentApplyService;
		private IRevitInfoService _revitInfoService;
		private RevitWindow _revitMainWindow;

		public IRevitInfoService RevitInfoService => _revitInfoService
			?? (_revitInfoService = Container.GetService<IRevitInfoService>());

		private IApplicationService ApplicationService => _applicationService
			?? (_applicationService = Container.GetService<IApplicationService>());

		private IContentApplyService ContentApplyService => _contentApplyService
			?? (_contentApplyService = Container.GetService<IContentApplyService>());

		private RevitWindow RevitMainWindow => _revitMainWindow
			?? (_revitMainWindow = Container.GetService<RevitWindow>());

		public override bool CanExecute(object parameter)
		{
			return parameter is FamilyData && base.CanExecute(parameter);
		}

		protected override async void RunCommand(object parameter)
		{
			if (parameter is FamilyData data) {
                //to exit place mode
				RevitMainWindow.PressEsc();
				RevitMainWindow.PressEsc();

				// This is a second UI event carrying the family name, in addition to the one the
				// base Execute already sent.
				this.SendUIEvent(AnalyzeService, data.FamilyName);

				try {
					var result = await ContentApplyService.Apply(data.Content);

					// Raised only after Apply returns without throwing.
					data.RaiseFamilyPlaced();

					// Feedback failures are logged here, after the placed event has already been
					// raised.
					try {
						FeedbackEntity feedback = new FeedbackEntity();
						feedback.Module = "私有构件_本地构件:最近使用";
						feedback.Type = FeedbackType.Statistics;
						feedback
							.SetHeader("fromRibbon", true.ToString())
							.SetHeader("id",         data.FamilyId?.IntegerValue.ToString())
							.SetHeader("familyName", result.FamilyName)
							.SetHeader("familyTypeName", result.FamilyTypeName);

						var projectResult = await RevitInfoService.GetCurrentProject();
						// Project details are attached only when the lookup succeeds and yields a
						// project; otherwise the feedback is sent without content.
						if (projectResult.Result == Result.OK) {
							var project = projectResult.Data;

							if (project != null) {
								feedback.Content = new { project = new { elementName = project.Name, isTemporary = project.PathName } };
							}
						}
						await ApplicationService.Feedback(feedback);
					}
					catch (Exception e) {
						Error(e);
					}
				}
				catch (Exception e) {
					Error(e);
				}
			}
		}
	}
}
