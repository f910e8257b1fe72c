/*
 * Implements the Revit external event interface directly to ask the view service to show a path,
 * logging any exception instead of letting it reach Revit.
 */
using System;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Logger;

namespace Braletor.RalreNix.EventHandlers
{
	class ShowMainWindowEventHandler: LogObject, IExternalEventHandler
	{
		private IViewService _viewService;
		private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());

		/// <inheritdoc />
		public void Execute(UIApplication app)
		{
			try
			{
				ViewService.ShowPath("");
			}
			catch (Exception e)
			{
				Error(e.ToString());
			}
		}

		/// <inheritdoc />
		public string GetName()
		{
			return "Show Main Window";
		}
	}
}
