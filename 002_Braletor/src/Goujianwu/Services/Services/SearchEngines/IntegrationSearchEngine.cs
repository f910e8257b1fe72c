/*
 * Search engine that adds the public, private and local engines through AddEngine, under an empty
 * source name.
 */
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal class IntegrationSearchEngine : MultiSourceSearchEngine
    {
        public IntegrationSearchEngine()
        {
            AddEngine(new PublicContentSearchEngine());
            AddEngine(new PrivateContentSearchEngine());
            AddEngine(new LocalContentSearchEngine());
        }

        public override string Source { get; } = "";
    }
}
