/*
 * A sealed module name shared by every favorites feedback handler below it.
 */
namespace Braletor.Goujianwu.UI.CommandHandlers.Favorite
{
    internal abstract class FavoriteAnalyzeHandler : AnalyzeHandler
    {
        protected sealed override string GetModule()
        {
            return "私有构件_本地构件";
        }
    }
}
