namespace Braletor.Goujianwu.Core.Entities.Upgrade
{
	/// <summary>
	/// Result of an upgrade check, from none to significant.
	/// </summary>
	public enum UpgradeStatus
	{
		NoUpgrade,
		Quiet,
		Significant,

		/// <summary>
		/// Names the upgrade program uses: a failed check leaves nothing to upgrade, a hot
		/// upgrade runs quietly, a normal one is shown.
		/// </summary>
		Fail = NoUpgrade,
		HotUpgrade = Quiet,
		NormalUpgrade = Significant
	}
}
