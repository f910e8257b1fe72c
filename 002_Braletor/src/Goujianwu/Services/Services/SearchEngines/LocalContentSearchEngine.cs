/*
 * Search engine for local content that adds the favorite and project engines through AddEngine,
 * under the source name "local".
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal class LocalContentSearchEngine : MultiSourceSearchEngine
    {
        public LocalContentSearchEngine()
        {
            AddEngine(new FavoriteContentSearchEngine());
            AddEngine(new ProjectContentSearchEngine());
        }

        public override string Source { get; } = "local";
    }
}
