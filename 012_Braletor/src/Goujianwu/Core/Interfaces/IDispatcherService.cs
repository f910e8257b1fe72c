using System;

namespace Braletor.Goujianwu.Core.Interfaces
{
	public interface IDispatcherService
	{
		/// <summary>
		/// Runs the action on the UI thread and blocks until done; the Async form returns without
		/// waiting.
		/// </summary>
		void DispatcherInvoke(Action action);

		void DispatcherInvokeAsync(Action action);
	}
}
