/*
 * Names the local content modules: favorites, project and recent.
 */
namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public enum LocalContentModuleType
    {
        Favorite,
        Project,
        Recent
    }
}
