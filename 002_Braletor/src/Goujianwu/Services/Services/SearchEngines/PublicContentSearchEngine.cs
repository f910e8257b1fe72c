/*
 * Searches public content over HTTP with a page size of 500 and the platform in lower case. Before
 * committing, it stamps each result with this engine's source, the public space id and the default
 * partition.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Requests.V1.PublicContent;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal class PublicContentSearchEngine : HttpContentSearchEngine
    {
        public override async Task Search(ContentSearchOptions options, IContentSearchEngineControl control)
        {
            var committed = false;
            try
            {
                if (!StopRequested)
                {
                    // Unlike the private engine, a null response passes through ?. as a null
                    // commit, which still counts as committed.
                    var contents =
                        (await this.FetchAsync<ResponseContentEntity[]>(new PublicContentCollectionRequestData
                        {
                            Keyword = options.Keyword,
                            PageSize = 500,
                            Platform = options.Platform?.ToLower(),
                            Sort = 0,
                            Version = options.Version,
                            AnalyzerTriggerRegion = "GlobalSearch"
                        }))?.Select(content =>
                        {
                            // Deferred like any Select, so the stamping runs when the control
                            // enumerates the results.
                            content.Source = Source;
                            content.SpaceId = SpaceEntityMixin.PublicId;
                            content.PartitionId = PartitionEntityMixin.DefaultPartitionId;
                            return content;
                        });

                    // Results that arrive after a stop are dropped.
                    if (!StopRequested)
                    {
                        control.Commit(contents);
                        committed = true;
                    }
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
            finally
            {
                // SetStopped clears the stop state and releases a waiting Stop. The null commit
                // ensures the control always receives a commit.
                SetStopped();
                if (!committed)
                {
                    control.Commit(null);
                }
            }
        }

        public override string Source { get; } = "public";
    }
}
