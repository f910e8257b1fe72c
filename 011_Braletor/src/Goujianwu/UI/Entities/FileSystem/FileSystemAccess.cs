namespace Braletor.Goujianwu.UI.Entities.FileSystem
{
	/// <summary>
	/// The access kind that CanAccess checks.
	/// </summary>
	public enum FileSystemAccess
	{
		Read,
		Write
	}
}
