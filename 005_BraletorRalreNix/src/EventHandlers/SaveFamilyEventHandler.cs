/*
 * Saves a pending task's family to its path by opening it as a family document, saving with
 * overwrite allowed and closing it unsaved. It then reports to the callback whether the file
 * exists at that path.
 */
using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;

namespace Braletor.RalreNix.EventHandlers
{
	internal class SaveFamilyEventHandler : ParameterizedExternalEventHandler<Action<bool>>
	{
		private IFamilyTaskService _familyTaskService;
		private IFamilyTaskService FamilyTaskService => _familyTaskService ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());

		/// <inheritdoc />
		public override void Execute(UIApplication app)
		{
			try
			{
				var task = FamilyTaskService.GetTask<SaveFamilyTask>();
				if (task == null) return;

				// A family that is not editable is skipped without any callback.
				if (task.Family.IsEditable)
				{
					var document = task.Family.Document.EditFamily(task.Family);
					try
					{
						document?.SaveAs(task.Path, new SaveAsOptions {OverwriteExistingFile = true});
						EventParameter?.Invoke(File.Exists(task.Path));
					}
					catch (Exception e)
					{
						Error(e);
						EventParameter?.Invoke(false);
					}
					finally
					{
						// Closing in finally releases the opened family document even when saving
						// throws.
						document?.Close(false);
					}
				}
			}
			catch (Exception ex)
			{
				Error(ex);
				EventParameter?.Invoke(false);
			}
		}

		public override string GetName()
		{
			return "Save Family";
		}
	}
}
