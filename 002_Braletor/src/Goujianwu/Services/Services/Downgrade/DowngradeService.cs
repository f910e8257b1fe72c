/*
 * Calls the business HTTP service to create a downgrade job and to look one up by ID. Both methods
 * log any exception and return null instead of throwing, and DowngradeMonitor treats that null as
 * no answer.
 */
using System;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Requests.Downgrade;
using Braletor.Goujianwu.Tools.Basic;

namespace Braletor.Goujianwu.Services.Services.Downgrade
{
    internal class DowngradeService : HttpService, IDowngradeService
    {
        #region Constructors
        public DowngradeService() : base("business")
        {
        }
        #endregion

        #region public Methods

        public async Task<IDowngradeData> Create(EntityId storeId, int targetVersion, int sourceVersion, string sourceName)
        {
            try
            {
                // request
                var request = new DowngradeCreationRequestData
                {
                    Creation = new RequestDowngradeCreationEntity()
                    {
                        StoreId = storeId?.AsInt64(),
                        TargetVersion = targetVersion,
                        SourceVersion = sourceVersion,
                        SourceName = sourceName,
                    }
                };

                // A null response is passed on as null, with no creation time set.
                var downloadResponseEntity = await FetchAsync<ResponseDowngradeDataEntity>(request).ConfigureAwait(false);
                if (downloadResponseEntity == null)
                    return null;

                // CreateTime is stamped locally because DowngradePollingStrategy measures its
                // polling timeout from this value.
                downloadResponseEntity.CreateTime = DateTime.Now;
                return downloadResponseEntity;
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        public async Task<IDowngradeData> LookUp(EntityId id)
        {
            // A null id throws from the request initializer; like any request error, it is logged
            // and gives null.
            try
            {
                // request
                var request = new DowngradeLookUpRequestData
                {
                    Id = id?.AsInt64() ?? throw new Exception("id is null")
                };

                return await FetchAsync<ResponseDowngradeDataEntity>(request).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Error(e);
                return null;
            }
        }

        #endregion
    }
}
