namespace Braletor.Goujianwu.Core.Events
{
	/// <summary>
	/// Kind of change a change event reports.
	/// </summary>
	public enum ChangeType
	{
		Add,
		Delete,
		Modify,

		/// <summary>
		/// One or more properties of an existing item changed.
		/// </summary>
		Update
	}
}
