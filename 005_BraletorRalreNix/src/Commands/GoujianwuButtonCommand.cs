/*
 * Base for ribbon button commands: Execute reports a UI event through the lazily resolved analyze
 * service, then runs the subclass's RunCommand and logs any exception it throws instead of letting
 * it escape.
 */
using System;
using System.Windows.Input;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.RalreNix.Extensions;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Services;
using Braletor.BelbeNo;
using Braletor.Goujianwu.Tools.MVVM;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.RalreNix.Commands
{
	/// <summary>
	///     <see cref="ICommand" /> : <see cref="RevitService" />, <see cref="IAnalyzeSource" /> implemented class.
	///     <see cref="Path"/> and <see cref="UIEvent"/> properties only apply to some commands for analyzing.
	/// </summary>
	public abstract class GoujianwuButtonCommand : RevitService, ICommand, IRaiseCanExecuteChanged, IAnalyzeSource
	{
		private IAnalyzeService _analyzeService;

		public string Path { get; set; }
		public string UIEvent { get; set; }
		protected IAnalyzeService AnalyzeService => _analyzeService ?? (_analyzeService = Container.GetService<IAnalyzeService>());

		public virtual bool CanExecute(object parameter)
		{
			// Enabled only while a UI application exists and has an active document; a null UIApp
			// yields false.
			return UIApp?.ActiveUIDocument != null;
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object parameter)
		{
			// The event is sent before the command body, so it is reported even if RunCommand
			// fails.
			this.SendUIEvent(AnalyzeService);

			try {
				RunCommand(parameter);
			}
			catch (Exception e) {
				Error(e);
			}
		}

		protected abstract void RunCommand(object parameter);

		public void RaiseCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
