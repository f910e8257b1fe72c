/*
 * Fetches enterprise space information from the "business" backend, either for an explicit token
 * or for a user id through an in-memory cache. The user-id path serves a cached entry first.
 * Otherwise it loads the current user through IUserService and rejects a mismatched id, then
 * fetches and caches a non-null response. SetEnterpriseSpaceInfo writes the same cache, so callers
 * can seed or replace entries; nothing here removes them. Failures are logged and return failed
 * wrappers carrying the service error code or the exception message.
 */
namespace Braletor.Goujianwu.Services.Services {
    using System;
    using System.Collections.Concurrent;
    using System.Threading.Tasks;

    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Interfaces;
    using Braletor.Goujianwu.Core.Interfaces.Model;
    using Braletor.Goujianwu.Tools.Basic;

    using Braletor.Goujianwu.Services.Entities;
    using Braletor.Goujianwu.Services.Exceptions;
    using Braletor.Goujianwu.Services.Requests.Authorization;

    internal class EnterpriseSpaceService : HttpService, IEnterpriseSpaceService {
        /// <summary>
        /// Per-instance cache from user id to info, safe for concurrent reads and writes.
        /// </summary>
        private ConcurrentDictionary<string, IEnterpriseSpaceInfo> EnterpriseSpaceInfos { get; } = new ConcurrentDictionary<string, IEnterpriseSpaceInfo>();

        public EnterpriseSpaceService(): base("business") {}

        private IUserService UserService {
            get { return this.Container.GetService<IUserService>(); }
        }

        #region 获取企业空间信息

        public async Task<ResultWrapper<IEnterpriseSpaceInfo>> GetEnterpriseSpaceInfoByToken(string token) {
            return await this.SpecifyTime(async () => {
                try {
                    // Results fetched by token are never cached, so each call reaches the backend.
                    var enterpriseSpaceInfoEntity = await this.FetchAsync<EnterpriseSpaceInfoEntity>(new EnterpriseSpaceInfoRequestData(token)).ConfigureAwait(false);

                    return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(enterpriseSpaceInfoEntity != null, enterpriseSpaceInfoEntity);
                } catch (GoujianwuServiceException ex) {
                    Error(ex);
                    return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(false, null, ex.Code);
                } catch (Exception ex) {
                    Error(ex);
                    return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(false, null, ex.Message);
                }
            });
        }

        public async Task<ResultWrapper<IEnterpriseSpaceInfo>> GetEnterpriseSpaceInfoByUserId(string userId) {
            return await this.SpecifyTime(async () => {
                try {
                    IEnterpriseSpaceInfo enterpriseInfo;
                    // A cached entry is returned without checking it against the current user.
                    if (this.EnterpriseSpaceInfos.TryGetValue(userId, out enterpriseInfo)) {
                        return ResultWrapper.CreateByBoolean(true, enterpriseInfo);
                    }

                    ResultWrapper<UserEntity> resultWrapper = await this.UserService.GetUser();
                    if (resultWrapper.Result != Result.Success) {
                        // Result is not Success at this point, so this always produces a failed
                        // wrapper with no data.
                        return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(resultWrapper.Result == Result.Success);
                    }

                    // Ids are compared as strings, so a user whose Id is null or formats
                    // differently from userId is rejected.
                    if (resultWrapper.Data?.Id?.ToString() != userId) {
                        return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(false);
                    }

                    // Built without a token, unlike the request in GetEnterpriseSpaceInfoByToken.
                    EnterpriseSpaceInfoEntity enterpriseSpaceInfoEntity = await this.FetchAsync<EnterpriseSpaceInfoEntity>(new EnterpriseSpaceInfoRequestData()).ConfigureAwait(false);

                    // The response is cached only when it is not null.
                    if (enterpriseSpaceInfoEntity != null) {
                        this.SetEnterpriseSpaceInfo(userId, enterpriseSpaceInfoEntity);
                    }

                    return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(enterpriseSpaceInfoEntity != null, enterpriseSpaceInfoEntity);
                } catch (GoujianwuServiceException ex) {
                    Error(ex);
                    return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(false, null, ex.Code);
                } catch (Exception ex) {
                    Error(ex);
                    return ResultWrapper<IEnterpriseSpaceInfo>.CreateByBoolean(false, null, ex.Message);
                }
            });
        }

        public void SetEnterpriseSpaceInfo(string userId, IEnterpriseSpaceInfo enterpriseSpaceInfo) {
            // Blank ids are ignored, so no entry is ever stored under an empty or whitespace key.
            if (string.IsNullOrWhiteSpace(userId)) {
                return;
            }

            // Adds or overwrites the entry; a null info is stored as given.
            this.EnterpriseSpaceInfos.AddOrUpdate(userId, key => enterpriseSpaceInfo, (key, oldEnterpriseInfo) => enterpriseSpaceInfo);
        }

        #endregion 获取企业空间信息
    }
}
