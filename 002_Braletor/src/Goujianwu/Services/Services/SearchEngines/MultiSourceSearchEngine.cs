/*
 * Sends a search out to a set of child engines, skipping any whose Source appears in the options'
 * excluded list. It either flattens their results or lets each child commit into the same control.
 * Stopping stops this engine first and then all children in parallel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal abstract class MultiSourceSearchEngine : BaseContentSearchEngine, IMultiSourceSearchEngine
    {
        public override async Task Stop()
        {
            await base.Stop();
            await Task.WhenAll(Engines.Select(engine => engine.Stop()));
        }

        public void AddEngine(IContentSearchEngine engine)
        {
            Engines.Add(engine);
        }

        public int Count()
        {
            // Counts leaf engines recursively: a nested multi-source engine contributes its own
            // Count and any other engine counts 1, so two plain engines plus a nested one holding
            // three give 5.
            return Engines.Aggregate(0, (count, engine) => count + ((engine as IMultiSourceSearchEngine)?.Count() ?? 1));
        }

        /// <summary>
        /// A set, so adding the same engine instance twice has no effect.
        /// </summary>
        private HashSet<IContentSearchEngine> Engines { get; } = new HashSet<IContentSearchEngine>();

        protected override async Task<IEnumerable<ISearchableContent>> DoSearch(ContentSearchOptions options)
        {
            var results = await Task.WhenAll(
                Engines.Where(engine => options.SourcesExcluded?.All(source => source != engine.Source) ?? true)
                    .Select(engine => StopRequested ? Task.FromResult<IEnumerable<ISearchableContent>>(new ISearchableContent[0]) : engine.Search(options))
                );
            return results.SelectMany(result => result);
        }

        protected override Task DoSearch(ContentSearchOptions options, System.Action<IEnumerable<ISearchableContent>> commit)
        {
            return DoSearch(options, new DelegateContentSearchEngineControl(commit));
        }

        protected override Task DoSearch(ContentSearchOptions options, IContentSearchEngineControl control)
        {
            return
                Task.WhenAll(
                    Engines.Where(engine => options.SourcesExcluded?.All(source => source != engine.Source) ?? true)
                        .Select(async engine => await engine.Search(options, control))
                );
        }
    }
}
