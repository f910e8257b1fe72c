/*
 * Upgrade kinds start at 1, so default(UpgradeType), which is 0, names no member.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Entities.Business
{
    public enum UpgradeType
    {
        Iteration = 1,
        BugFix = 2,
        InsiderPreview = 3
    }
}
