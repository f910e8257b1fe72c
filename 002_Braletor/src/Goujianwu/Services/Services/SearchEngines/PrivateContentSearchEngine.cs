/*
 * Searches private content over HTTP. Before committing, it stamps each result with this engine's
 * source, the private space id and the default partition.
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
using Braletor.Goujianwu.Services.Requests.Content;

namespace Braletor.Goujianwu.Services.Services.SearchEngines
{
    internal class PrivateContentSearchEngine : HttpContentSearchEngine
    {
        public override async Task Search(ContentSearchOptions options, IContentSearchEngineControl control)
        {
            var committed = false;
            try
            {
                if (!StopRequested)
                {
                    // The Select is deferred, so the stamping runs when the control enumerates the
                    // results. A null response makes Select throw, which ends in the catch.
                    var contents =
                         (await this.FetchAsync<ResponseContentEntity[]>(new PrivateContentSearchRequestData
                         {
                             Keyword = options.Keyword,
                             Version = options.Version,
                             Platform = options.Platform,
                             AnalyzerTriggerRegion = "GlobalSearch"
                         })).Select(content =>
                         {
                             content.Source = Source;
                             content.SpaceId = SpaceEntityMixin.PrivateId;
                             content.PartitionId = PartitionEntityMixin.DefaultPartitionId;
                             return content;
                         });

                    // Checked again after the request, so results that arrive after a stop are
                    // dropped.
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
                // The stop state is cleared first. The null commit then ensures the control always
                // receives a commit, even after a stop or an error.
                SetStopped();
                if (!committed)
                {
                    control.Commit(null);
                }
            }
        }

        public override string Source { get; } = "private";
    }
}
