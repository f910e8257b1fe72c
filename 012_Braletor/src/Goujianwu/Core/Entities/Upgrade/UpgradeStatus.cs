namespace Braletor.Goujianwu.Core.Entities.Upgrade
{
	/// <summary>
	/// Result of an upgrade check, from none to significant.
	/// </summary>
	public enum UpgradeStatus
	{
		NoUpgrade,
		Quiet,
		Significant
	}
}
