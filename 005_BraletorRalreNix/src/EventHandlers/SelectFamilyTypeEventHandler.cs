/*
 * Lets the user pick one type of a pending task's family and passes the matching FamilySymbol to
 * the callback. Execute lists the family's symbols and their names. By the running Revit version
 * number, it then asks either an external process (above 2015) or an in-process dialog for a
 * choice. The chosen name is mapped back to a symbol by position.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.EventHandlers
{
	internal class SelectFamilyTypeEventHandler: ParameterizedExternalEventHandler<Action<FamilySymbol>>
	{
		private IFamilyTaskService  _familyTaskService;
		private IViewService        _viewService;
		private UIApplication       _uiApp;
		private IFamilyTaskService FamilyTaskService => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());
			private IViewService ViewService => _viewService ?? (_viewService = Container.GetService<IViewService>());
			/// <summary>
			/// The container's UIApplication is used only to read the version number; the app
			/// argument to Execute goes unused.
			/// </summary>
			private UIApplication UIApp => _uiApp ?? (_uiApp = Container.GetService<UIApplication>());

		/// <inheritdoc />
		public override async void Execute(UIApplication app)
		{
			try
			{
				var task = FamilyTaskService.GetTask<SelectFamilyTypeTask>();
				if (task == null) return;

				var familySymbols = task.Family.GetFamilySymbols().ToArray();
				// Names and symbols come from two separate GetFamilySymbols calls and are matched
				// by index, so both must list symbols in the same order.
				var familyTypeNames = task.Family.GetFamilySymbols().Select(symbol => symbol.Name).ToArray();
				// A family whose only type has a blank name is shown under the family's name
				// instead. The index still lines up, so picking it returns that symbol.
				if(familyTypeNames.Length == 1 && string.IsNullOrWhiteSpace(familyTypeNames[0]))
					familyTypeNames = new[] {task.Family.Name};
				// If the version string does not parse, no choice is offered and the callback is
				// never called.
				if (Int32.TryParse(UIApp.Application.VersionNumber, out int version))
				{
					if (version > 2015)
					{
						var selectFamilyType = await ViewService.SelectFamilyTypeFromExternalProcess(task.Family.Name, familyTypeNames);
						// FirstOrDefault gives null when no listed name matches, and that null is
						// passed to the callback.
						var familySymbol = familySymbols.Where((symbol, i) => familyTypeNames[i] == selectFamilyType).FirstOrDefault();
						EventParameter?.Invoke(familySymbol);
					}
					else
					{
						var                selectedFamilyType  = await ViewService.SelectFamilyType(task.Family.Name, familyTypeNames);
						// On this path, a blank selection passes null to the callback.
						if (!string.IsNullOrWhiteSpace(selectedFamilyType))
						{
							var familySymbol = familySymbols.Where((symbol, i) => familyTypeNames[i] == selectedFamilyType).FirstOrDefault();
							EventParameter?.Invoke(familySymbol);
						}
						else
						{
							EventParameter?.Invoke(null);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Error(ex);
			}
		}

		/// <inheritdoc />
		public override string GetName()
		{
			return "SelectFamilyTypeEventHandler";
		}
	}
}
