namespace Braletor.Goujianwu.Core.Entities.Misc
{
	/// <summary>
	/// Action a feedback record reports. Values are implicit, so inserting a member renumbers those
	/// after it.
	/// </summary>
	public enum FeedbackType
	{
		Install,
		Uninstall,
		Upgrade,
		Place,
		CAD,
		FileSystemMakeDirectory,
		FileSystemDelete,
		FileSystemDeleteDirectory,
		FileSystemSearch,
		FileSystemRevealItem,
		FileSystemOpenDirectory,
		FileSystemGotoDirectory,
		SaveAs,
		Search,
		IntegrateSearch,
		LoadInto
	}
}
