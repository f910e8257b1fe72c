/*
 * Values run from 1 to 3; default(UpgradeType), 0, matches no member.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Entities.Response
{
    public enum UpgradeType
    {
        Iteration = 1,
        BugFix = 2,
        InsiderPreview = 3
    }
}
