/*
 * Marks the family of a pending removal task by writing a "-1" timestamp, then reports success to
 * the callback.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Extensions;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.EventHandlers
{
	public class RemoveRecentFamilyEventHandler : ParameterizedExternalEventHandler<Action<bool>>
	{
		private IFamilyTaskService _familyTaskService;
		private IFamilyTaskService FamilyTaskService => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());

		/// <inheritdoc />
		public override void Execute(UIApplication app)
		{
			try
			{
				var task                         = FamilyTaskService.GetTask<RemoveRecentFamilyTask>();
				if (task == null) return;
				Family family = task.Family;
				// A null family writes nothing yet still reports true. Any exception reports
				// false, and no pending task means no callback at all.
				family?.WriteTimeStamp(withTransaction: true, "-1");
				EventParameter?.Invoke(true);
			}
			catch (Exception e)
			{
				Error(e);
				EventParameter?.Invoke(false);
			}
		}

		/// <inheritdoc />
		public override string GetName()
		{
			return "Remove Recent Family";
		}
	}
}
