/*
 * Feedback event kinds with implicit values, 0 for Category through 12 for Upgrade.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    public enum FeedbackType
    {
        Category,
        Drag,
        Install,
        MainActivated,
        MainInstantiated,
        MainPlace,
        MainSearch,
        Place,
        Recent,
        Search,
        TabVisit,
        Uninstall,
        Upgrade
    }
}
