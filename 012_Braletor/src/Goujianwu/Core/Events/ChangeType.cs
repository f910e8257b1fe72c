namespace Braletor.Goujianwu.Core.Events
{
	/// <summary>
	/// Kind of change a change event reports.
	/// </summary>
	public enum ChangeType
	{
		Add,
		Delete,
		Modify
	}
}
