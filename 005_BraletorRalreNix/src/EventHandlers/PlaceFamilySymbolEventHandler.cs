/*
 * Loads a queued family symbol into the active document, tags it, and starts Revit's interactive
 * instance placement. Execute takes the pending FamilyPlacingTask and passes it to PlaceFamily,
 * which resolves the symbol through LoadFamilySymbol. LoadFamilySymbol picks a load path by which
 * ids the task holds, records user and content ids via WriteInfo, and writes a timestamp on the
 * family. The user is then prompted to place an instance. After placement ends, the callback
 * receives the task on a thread-pool thread, whether or not loading or placing succeeded.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Galrovio.Revit.EventHandlers;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Revit.Options;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.Extensions;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Schemas;
using Braletor.BelbeNo;
using Braletor.Goujianwu.Tools.Basic;
using Result = Braletor.Goujianwu.Tools.Basic.Result;
using Braletor.Goujianwu.Tools.Extensions;
using Document = Autodesk.Revit.DB.Document;
using Timer = System.Timers.Timer;

namespace Braletor.RalreNix.EventHandlers
{
	public class PlaceFamilySymbolEventHandler : ParameterizedExternalEventHandler<Action<FamilyPlacingTask>>
	{
		#region ServiceLocator

		private IFamilyTaskService     _familyTaskService;
		private IUserService           _userService;
		private IViewService           _viewService;

		private IFamilyTaskService     FamilyTaskService     => _familyTaskService     ?? (_familyTaskService    = Container.GetService<IFamilyTaskService>());
		private IUserService           UserService           => _userService           ?? (_userService          = Container.GetService<IUserService>());
		private IViewService           ViewService           => _viewService           ?? (_viewService          = Container.GetService<IViewService>());

		#endregion

		/// <summary>
		/// One load-options object is created per handler and reused for every import.
		/// </summary>
		private IFamilyLoadOptions LoadOptions { get; } = new FamilyLoadOptions();

		/// <inheritdoc />
		public override void Execute(UIApplication app)
		{
			try
			{
				var task = FamilyTaskService.GetTask<FamilyPlacingTask>();
				if (task == null) return;
				Debug("Revit is placing family : [" + task.FamilyFilePath + "]-[" + task.FamilyTypeName + "]");
				// Placement holds this call until the user finishes or cancels the prompt, so the
				// callback fires only afterwards.
				PlaceFamily(task, app);

				// Task.Run moves the callback off Revit's thread, so whatever it calls runs
				// outside the Revit API context.
				Task.Run(() => EventParameter?.Invoke(task));
				Debug("Placing task complete : " + task.FamilyFilePath);
			}
			catch (Exception e)
			{
				Error(e);
			}
		}

		/// <inheritdoc />
		public override string GetName()
		{
			return "PlaceFamily";
		}

		/// <summary>
		/// Places the specified family.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="uiApp">The UI application.</param>
		protected void PlaceFamily(FamilyPlacingTask task, UIApplication uiApp)
		{
			var document = uiApp.ActiveUIDocument.Document;
			var familySymbol = LoadFamilySymbol(task, document);
			// A failed load has already been logged, so nothing more is reported here.
			if (familySymbol == null) return;
			try
			{
				PlaceFamily(familySymbol, uiApp);
			}
			catch (Exception e)
			{
				// The inner PlaceFamily catches cancellation and InvalidOperationException itself,
				// so only other exceptions reach here. Only this exact message text brings up the
				// dialog, which is not awaited; every case is logged.
				if(e.Message.Equals("This family symbol has no command to create an instance."))
				{
					ViewService.ShowMessageDialog(new MessageDialogData("无法布置提示","您选择的族无法直接布置（比如幕墙嵌板），但已载入当前项目文件，可通过revit相关功能进行调用。")
					{
						ShowCancelButton = false,
						MessageAlignment = TextAlignment.Left,
						MaxWidth         = 400
					});
				}
				Error(e.ToString());
			}

			
		}

		/// <summary>
		///     Loads the family symbol.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="document">The document.</param>
		/// <returns></returns>
		private FamilySymbol LoadFamilySymbol(FamilyPlacingTask task, Document document)
		{
			FamilySymbol result;
			if (document == null) return null;
			try
			{
				Debug("The family maybe existed in the target document,try to find the family manually");
				// With neither id set, the family is imported from the file, taking the first
				// symbol when no type name is given, else the named one. With only the family id,
				// the type is found by name in that family; with a symbol id, that id alone
				// decides.
				if (ElementId.InvalidElementId == task.FamilySymbolId && ElementId.InvalidElementId == task.FamilyId)
					result = string.IsNullOrWhiteSpace(task.FamilyTypeName) ? document.ImportFirstFamilySymbol(task.FamilyFilePath, LoadOptions, true) : document.ImportFamilySymbol(task.FamilyFilePath, task.FamilyTypeName, LoadOptions, true);
				else if (ElementId.InvalidElementId == task.FamilySymbolId)
					result = document.LoadFamilySymbol(task.FamilyId, task.FamilyTypeName);
				else result = document.LoadFamilySymbol(task.FamilySymbolId);
				
				// Any of the three paths may yield null, which ends the load here.
				if (result == null)
				{
					Error("Fail to load the family symbol");
					return null;
				}

				// WriteInfo runs its transaction before this method continues; without a cached
				// user it writes nothing.
				WriteInfo(result, task, document);
				Info("Succeed in loading family symbol");
				Debug("Family path : ["+task.FamilyFilePath+"]-["+task.FamilyTypeName+"]");

				// 记录族时间戳
				try
				{
					// A failure to write the timestamp is logged but does not stop the symbol from
					// being returned.
					result.Family.WriteTimeStamp(withTransaction: true, null);
				}
				catch (Exception e)
				{
					Error("Fail to record the family symbol");
					Error(e.ToString());
				}

				return result;
			}
			catch (Exception e)
			{
				Error($"Fail to load the family symbol\n{e}");
				return null;
			}
		}

		/// <summary>
		///     Places the specified family.
		/// </summary>
		/// <param name="familySymbol">The family symbol.</param>
		/// <param name="uiApp">The UI application.</param>
		private void PlaceFamily(FamilySymbol familySymbol, UIApplication uiApp)
		{
			// These checks log and return rather than throw, so the caller's catch sees only
			// errors from the prompt itself.
			if (familySymbol == null)
			{
				Error("The family symbol object is null");
				return;
			}
			if (uiApp?.ActiveUIDocument == null)
			{
				Error("There are no active document");
				return;
			}
			try
			{
				// Cancelling the prompt raises OperationCanceledException, which is only logged.
				uiApp.ActiveUIDocument.PromptForFamilyInstancePlacement(familySymbol.EnsureAvailability(true));
			}
			catch (Autodesk.Revit.Exceptions.OperationCanceledException)
			{
				Error("The user cancelled the placing operation");
			}
			catch (System.InvalidOperationException e)
			{
				Error($"Cannot place the FamilySymbol\n{e}");
			}
		}

		/// <summary>
		///     Writes the info.
		/// </summary>
		/// <param name="familySymbol">The family symbol.</param>
		/// <param name="task">The task.</param>
		/// <param name="document">The document.</param>
		private void WriteInfo(FamilySymbol familySymbol, FamilyPlacingTask task, Document document)
		{
			
			
			// A transaction may start only while this event runs, and waiting here would block
			// Revit's thread, which a running lookup may need (its user-change listeners and UI
			// callers run there); so the user is taken only when the lookup completes at once,
			// as it does once the user is cached.
			var userLookup = UserService.GetUser();
			var userResult = userLookup.IsCompleted ? userLookup.Result : null;
			if (userResult?.Result == Result.Success)
			{
				// The three writes share one transaction, but each has its own try, so a failure
				// in one still lets the others run.
				document.Transaction(delegate
				                     {
										 try
										 {
											 // A missing user id is stored as an empty string.
											 familySymbol?.Family?.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.UserIdFieldName, userResult.Data?.Id?.ToString() ?? "", false); 
										 }
										 catch (Exception e)
										 {
											 Error(e.ToString());
										 }

										 var id = task.Content?.ContentSourceId;
										 // The content's source id is used when it is set, has a
										 // value and is not InvalidEntityId. Otherwise the
										 // content's own id is used, or null if the task has no
										 // content.
										 var guid = id != null && id.Value != null && id != EntityId.InvalidEntityId ? id.ToString(): task.Content?.Id?.ToString();
										 try
										 {
											 familySymbol?.Family?.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, guid, false);
										 }
										 catch (Exception e)
										 {
											 Error(e.ToString());
										 }
	                                     try
	                                     {
		                                     // The same id is written on both the family and the
		                                     // symbol.
		                                     familySymbol?.WriteData<GoujianwuFamilyEntity, string>(GoujianwuFamilyEntity.RfaIdFieldName, guid, false);
	                                     }
	                                     catch (Exception e)
	                                     {
		                                     Error(e.ToString());
	                                     }
                                     },
				                     new TransactionOptions("Write Data"));
			}
		}
	}
}
