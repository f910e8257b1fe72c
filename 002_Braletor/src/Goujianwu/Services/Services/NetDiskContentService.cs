/*
 * Sends a share request for a set of net-disk content ids and wraps the typed response in a
 * success or failure result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Services.Requests.NetDisk;
using Braletor.Goujianwu.Tools.Basic;
using Newtonsoft.Json;
using Braletor.Goujianwu.Core.Entities.NetDisk;

namespace Braletor.Goujianwu.Services.Services
{ 
    class NetDiskContentService : HttpService, INetDiskContentService
    {
        public NetDiskContentService() : base("business")
        {

        }
        /// <summary>
        /// Success is reported only when the fetch returns a non-null response; any exception is
        /// logged and turned into a failed result carrying its message, so it does not reach the
        /// caller.
        /// </summary>
        public async Task<ResultWrapper<INetDiskContentSharingInfo>> Share(IEnumerable<EntityId> contentIds)
        {
            return await SpecifyTime<INetDiskContentSharingInfo>(async () =>
            {
                try
                {
                    // Ids are converted to Int64 values; a null input yields a null ContentIds
                    // list rather than an empty one.
                    var requestData = new NetDiskContentShareRequestData { ContentIds = contentIds?.Select(id => id.AsInt64()).ToList() };

                    // ConfigureAwait(false) lets the rest of the lambda run without returning to
                    // the caller's context.
                    var result = await FetchAsync<ResponseNetDiskContentSharingInfo>(requestData).ConfigureAwait(false);

                    return ResultWrapper<INetDiskContentSharingInfo>.CreateByBoolean(result != null, result);
                }
                catch (Exception e)
                {
                    Error(e);

                    return ResultWrapper<INetDiskContentSharingInfo>.CreateByBoolean(false, null, e.Message);
                }
            });
        }
    }
}
