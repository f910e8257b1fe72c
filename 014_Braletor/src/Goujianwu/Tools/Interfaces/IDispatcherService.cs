using System;

namespace Braletor.Goujianwu.Tools.Interfaces
{
	public interface IDispatcherService
	{
		/// <summary>
		/// Runs the action on the UI thread and blocks until done.
		/// </summary>
		void DispatcherInvoke(Action action);

		bool CheckAccess();

		T DispatcherInvoke<T>(Func<T> func);
	}
}
