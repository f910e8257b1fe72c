/*
 * Upgrade severities numbered 0 to 2; NoUpgrade is the default.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities
{
    public enum UpgradeStatus
    {
        NoUpgrade,
        Quiet,
        Significant
    }
}
