/*
 * Loads a queued family file into the active Revit document when the external event runs, then
 * passes the loaded family to the callback. Execute takes the pending FamilyLoadingTask from the
 * task service and hands it to LoadFamily. LoadFamily refuses files newer than the running Revit
 * and asks once whether to overwrite a family of the same name. If overwriting is declined, it
 * copies the file under a new name into a per-task temp folder until the name is free. Services
 * are fetched lazily from the container on first use.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Result = Braletor.Goujianwu.Tools.Basic.Result;
using Braletor.Goujianwu.Tools.OS;
using Document = Autodesk.Revit.DB.Document;

namespace Braletor.RalreNix.EventHandlers
{
	class LoadFamilyEventHandler : ParameterizedExternalEventHandler<Action<Family>>
	{
		#region ServiceLocator

		private IFamilyLoadOptions   _familyLoadOptions;
		private IFamilySymbolCache   _familySymbolCache;
		private IFamilyTaskService   _familyTaskService;
		private IRevitFileStorageService _revitFileStorageService;
		private IRuntime             _runtime;
		private IViewService         _viewService;

		/// <summary>
		///     Gets the storage service.
		/// </summary>
		/// <value>
		///     The storage service.
		/// </value>
		public IRevitFileStorageService RevitFileStorageService => _revitFileStorageService ?? (_revitFileStorageService = Container.GetService<IRevitFileStorageService>());

		/// <summary>
		///     Gets the runtime.
		/// </summary>
		/// <value>
		///     The runtime.
		/// </value>
		public IRuntime Runtime => _runtime ?? (_runtime = Container.GetService<IRuntime>());

		private IFamilyLoadOptions      FamilyLoadOptions            => _familyLoadOptions            ?? (_familyLoadOptions = new FamilyLoadOptions());
		private IFamilySymbolCache      FamilySymbolCache            => _familySymbolCache            ?? (_familySymbolCache = Container.GetService<IFamilySymbolCache>());
		private IFamilyTaskService      FamilyTaskService            => _familyTaskService            ?? (_familyTaskService = Container.GetService<IFamilyTaskService>());
		private IViewService            ViewService                  => _viewService                  ?? (_viewService = Container.GetService<IViewService>());

		#endregion

		/// <summary>
		/// Copies the task's file into a temp folder named after the task's Id, under the name
		/// FileName.Next() gives, and points the task at the copy. The FilePath setter then
		/// refreshes FileName, so the next loop pass checks the new name. File.Copy throws if that
		/// target file already exists.
		/// </summary>
		private static void RenameTask(FamilyLoadingTask task)
		{
			var next       = task.FileName.Next();
			var tempFolder = Path.Combine(Path.GetTempPath(), "Goujianwu", task.Id);
			var newTarget  = Path.Combine(tempFolder, next.Name);
			if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
			File.Copy(task.FilePath, newTarget);
			task.FilePath = newTarget;
		}

		/// <inheritdoc />
		public override async void Execute(UIApplication app)
		{
			try
			{
				var task = FamilyTaskService.GetTask<FamilyLoadingTask>();
				if (task != null)
				{
					//Load family
					var revitFamily = await LoadFamily(app.ActiveUIDocument.Document, task);
					// No callback runs when there is no task or the import returns null.
					if (revitFamily != null) EventParameter?.Invoke(revitFamily);
				}
			}
			catch (Exception e)
			{
				Error(e);
			}
		}

		/// <inheritdoc />
		public override string GetName()
		{
			return "LoadFamilyEventHandler";
		}

		/// <summary>
		///     Loads the family.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="task">The task.</param>
		/// <returns></returns>
		private async Task<Family> LoadFamily(Document document, FamilyLoadingTask task)
		{
			// Each pass re-checks the version and the name. Once answered, the overwrite choice
			// stays on the task, so later passes rename again without asking.
			while (true)
			{
				if (task == null) return null;
				try
				{
					var resultWrapper = RevitFileStorageService.ExtractVersion(task.FilePath);
					if (resultWrapper.Result == Result.Success)
					{
						var version = resultWrapper.Data;
						// The check runs only when the version was read, and is skipped if the app
						// version does not parse as an integer; a file version above it ends the
						// load with a dialog and null.
						if (int.TryParse(Runtime.GetAppVersion(), out int targetVersion) && version > targetVersion)
						{
							await ViewService.ShowMessageDialog(new MessageDialogData("无法载入", "您选择的族的版本高于当前Revit版本，无法载入到当前项目中")
							{CancelButtonText = "关闭", ShowConfirmButton = false});
							return null;
						}
					}
				}
				catch (Exception)
				{
					// A failed version read is only logged, and loading goes on.
					Error("Failed to fetch version of rfa file " + task.FilePath);
				}

				if (document.FindFamily(task.FileName.NameWithoutExtension) != null)
				{
					if (!task.OverwriteExistingFamily.HasValue)
					{
						//show confirm dialog
						var overwrite = await ViewService.ShowMessageDialog(new MessageDialogData("覆盖确认", $"当前项目已存在名称为{task.FileName.Name}的构件，是否覆盖？") {CancelButtonText = "不覆盖", ConfirmButtonText = "覆盖"});
						task.OverwriteExistingFamily = overwrite;
					}

					// A dialog that gives no answer leaves the flag null, which ends the loop and
					// imports the file as it is.
					if (!task.OverwriteExistingFamily.HasValue)
					{
						break;
					}

					if (task.OverwriteExistingFamily.Value)
					{
						break;
					}
					RenameTask(task);
				}
				else
				{
					break;
				}
			}
			// Reached after the loop breaks, either because no same-named family exists or because
			// overwriting was chosen; FamilyLoadOptions is created once and reused.
			var result = document.ImportFamily(task.FilePath, FamilyLoadOptions, true);
			return result;
		}
	}
}
