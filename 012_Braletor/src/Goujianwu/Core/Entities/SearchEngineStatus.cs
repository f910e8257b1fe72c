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
		Failed,

		/// <summary>
		/// Other names callers use for the same states.
		/// </summary>
		ToSearch = Searching,
		Searched = Succeeded,
		Error = Failed,
		Faulty = Failed
	}
}
