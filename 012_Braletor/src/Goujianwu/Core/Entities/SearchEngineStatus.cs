namespace Braletor.Goujianwu.Core.Entities
{
	/// <summary>
	/// States an engine reports through its control.
	/// </summary>
	public enum SearchEngineStatus
	{
		Pending,
		Searching,
		Committing,
		Succeeded,
		Stopped,
		Failed
	}
}
