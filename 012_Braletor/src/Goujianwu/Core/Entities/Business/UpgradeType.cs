namespace Braletor.Goujianwu.Core.Entities.Business
{
	/// <summary>
	/// Kind of offered upgrade. Zero has no member, and Invalid is -1.
	/// </summary>
	public enum UpgradeType
	{
		Invalid = -1,
		Iteration = 1,
		BugFix = 2,
		InsiderPreview = 3,

		/// <summary>
		/// A hot upgrade is the bug-fix kind.
		/// </summary>
		HotUpgrade = BugFix
	}
}
