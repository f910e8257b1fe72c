using Braletor.Goujianwu.Core.Entities.Misc;

namespace Braletor.Goujianwu.Core.Interfaces
{
	/// <summary>
	/// Sends user interface events for usage tracking.
	/// </summary>
	public interface IAnalyzeService
	{
		void SendUIEvent(UIEventEntity uiEvent);

		/// <summary>
		/// Sends one tracked event by name; the parameter object carries its details.
		/// </summary>
		void Track(string eventName, object eventParam = null);
	}
}
