/*
 * Fetches content details, family type names and parameter groups over HTTP, and downloads family
 * files to disk. The space that content belongs to decides which request shape is sent: public and
 * scenic spaces use the public-content requests, and private spaces use the private or RFA-family
 * requests. Services and converters are resolved from Container on first use and then reused.
 * Detail lookups check one of two in-memory caches first, one for public spaces and one for
 * private spaces, and entries live for one minute. Downloads stream into a temporary file that is
 * copied over the target path only when the fetch succeeds.
 */
namespace Braletor.Goujianwu.Services.Services
{
    using Core.Entities.Business.Detail;
    using Core.Interfaces;
    using Core.Interfaces.Model;
    using Entities;
    using Entities.Detail;
    using Braletor.Goujianwu.Core.Compatibility;
    using Braletor.Goujianwu.Core.Entities.Domain;
    using Braletor.Goujianwu.Core.Folders;
    using Braletor.Goujianwu.Core.Utilities;
    using Braletor.Goujianwu.Services.Requests.Content;
    using Braletor.Goujianwu.Services.Requests.Rfa;
    using Braletor.Goujianwu.Services.Requests.V1.PublicContent;
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Tools.Basic;
    using Tools.Extensions;
    using Tools.Interfaces;
    using Entities = Braletor.Goujianwu.Services.Entities;
    using Services = Braletor.Goujianwu.Services.Services;

    internal class RfaService
        : HttpService, IRfaService
    {
        private IContentService _contentService;
        private IConverter<ResponseDetailedContentEntity, IDetailedContent> _detailedContentConverter;
        private string _platform;
        /// <summary>
        /// Maps a content id to its converted detail and the local time it was stored; GetFromCache
        /// compares that time against CacheExpireTime.
        /// </summary>
        private ConcurrentDictionary<EntityId, Tuple<IDetailedContent, DateTime>> _privateCache;
        private ConcurrentDictionary<EntityId, Tuple<IDetailedContent, DateTime>> _publicCache;
        private IConverter<ResponseRfaParameterGroupEntity, RfaParameterGroupEntity> _rfaParameterGroupConverter;
        private ISpaceService _spaceService;
        /// <summary>
        /// Entries older than this are treated as absent. An entry stored at t and read at t+45 s
        /// is returned, but at t+90 s GetFromCache yields null and the content is fetched again.
        /// </summary>
        private TimeSpan CacheExpireTime { get; } = TimeSpan.FromMinutes(1);

        public RfaService()
            : base("business")
        {
        }

        public string Platform
        {
            get
            {
                // The name is kept only once it is non-blank, so a blank answer from
                // Runtime.GetAppName is asked for again on the next read.
                if (!string.IsNullOrWhiteSpace(_platform))
                {
                    return _platform;
                }

                return _platform = Runtime.GetAppName();
            }
        }

        /// <summary>
        /// Like the other lazy properties below, this resolves its dependency from Container on
        /// first access and reuses the stored instance afterwards.
        /// </summary>
        private IContentService ContentService
        {
            get
            {
                return _contentService ??
                       (_contentService = Container.GetService<IContentService>());
            }
        }

        private IConverter<ResponseDetailedContentEntity, IDetailedContent> DetailedContentConverter
        {
            get
            {
                return _detailedContentConverter ??
                       (_detailedContentConverter = Container.GetService<IConverter<ResponseDetailedContentEntity, IDetailedContent>>());
            }
        }

        private ConcurrentDictionary<EntityId, Tuple<IDetailedContent, DateTime>> PrivateCache
        {
            get
            {
                return _privateCache ??
                       (_privateCache = new ConcurrentDictionary<EntityId, Tuple<IDetailedContent, DateTime>>());
            }
        }

        private ConcurrentDictionary<EntityId, Tuple<IDetailedContent, DateTime>> PublicCache
        {
            get
            {
                return _publicCache ??
                       (_publicCache = new ConcurrentDictionary<EntityId, Tuple<IDetailedContent, DateTime>>());
            }
        }

        private IConverter<Entities.Detail.ResponseRfaParameterGroupEntity, RfaParameterGroupEntity> RfaParameterGroupConverter
        {
            get
            {
                return _rfaParameterGroupConverter ??
                       (_rfaParameterGroupConverter = Container.GetService<IConverter<Entities.Detail.ResponseRfaParameterGroupEntity, RfaParameterGroupEntity>>());
            }
        }

        private ISpaceService SpaceService
        {
            get
            {
                return _spaceService ??
                       (_spaceService = Container.GetService<ISpaceService>());
            }
        }

        public async Task<ResultWrapper<string>> DownloadFamily(IContent content, IProgress progressReporter, string version = null, string triggerRegion = null, string triggerContext = null)
        {
            // The file name prefers ContentSourceId and falls back to the content's own Id, and
            // the app version is also part of the path. Different app versions therefore get
            // separate files.
            var filePath = ContentFolder.Default.BuildRfaFilePath(content.ContentSourceId != null ? content.ContentSourceId.ToString() : content.Id.ToString(), Runtime.GetAppVersion());

            var result = await this.DownloadFamily(content, filePath, progressReporter, version, triggerRegion, triggerContext).ConfigureAwait(false);

            // The path is returned as data even when the download fails, so callers must check
            // Result rather than only test the string for null.
            return ResultWrapper<string>.CreateByBoolean(result.Result == Result.Succeed, filePath, result.Reason);
        }

        public async Task<ResultWrapper> DownloadFamily(IContent content, string filePath, IProgress progressReporter, string version = null, string triggerRegion = null, string triggerContext = null)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    // An existing file counts as a finished download, and nothing re-checks its
                    // contents or the requested version.
                    if (File.Exists(filePath))
                    {
                        return ResultWrapper<string>.CreateByBoolean(true, filePath);
                    }

                    // Writing goes to a temporary file first, so a failed or interrupted fetch
                    // never leaves partial bytes at filePath.
                    var tempFile = new FileInfo(filePath).GenerateTempFile();

                    tempFile.Directory.EnsureExist();

                    using (var fileStream = File.OpenWrite(tempFile.FullName))
                    {
                        var result = await ContentService.FetchData(content.SpaceId, content.PartitionId, content.Id, fileStream, progressReporter, Platform, version, triggerRegion, triggerContext).ConfigureAwait(false);

                        fileStream.Flush();

                        // The stream must be flushed and closed here, inside the using block,
                        // because CopyTo runs before the using would dispose it. Without this the
                        // copy could miss buffered bytes or hit a file that is still open.
                        fileStream.Close();

                        if (result.Result == Result.Succeed)
                        {
                            // Copying with overwrite replaces a file that appeared at filePath
                            // during the fetch. Only after the copy succeeds is the temporary file
                            // removed.
                            tempFile.CopyTo(filePath, true);

                            tempFile.TryDelete();

                            return ResultWrapper<string>.CreateByBoolean(true, filePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                }
                // Reached both after an exception and when FetchData reports anything but Succeed.
                return ResultWrapper<string>.CreateByBoolean(false, null);
            });
        }

        public async Task<ResultWrapper<IDetailedContent>> GetContentDetail(EntityId spaceId, EntityId partitionId, EntityId contentId, string triggerRegion, string triggerContext)
        {
            return await SpecifyTime<IDetailedContent>(async () =>
            {
                // The space must be resolved first. Both the cache choice and the request type
                // depend on whether it is public, scenic or private, and a failed lookup ends with
                // the "Invalid Space" result.
                var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

                if (spaceResult.Result == Result.Succeed)
                {
                    IDetailedContent content;

                    //detect local cache firstly
                    if ((content = GetFromCache(spaceResult.Data, contentId)) != null)
                    {
                        return ResultWrapper<IDetailedContent>.CreateByBoolean(true, content);
                    }

                    try
                    {
                        //compatible old code.
                        if (string.IsNullOrWhiteSpace(triggerRegion))
                        {
                            // A blank region is derived from the space kind. The checks run in
                            // order public, scenic, private, so the first matching kind wins, and
                            // a space matching none gives null.
                            triggerRegion = spaceResult.Data.IsPublic() ? "Shop_Gjw" : spaceResult.Data.IsScenic() ? "Scenes" : spaceResult.Data.IsPrivate() ? "Private_Cloud" : null;
                        }

                        //add analyzer trigger context info.
                        if (!string.IsNullOrWhiteSpace(triggerContext))
                        {
                            // The context is appended after a colon. For example, a public space
                            // with no region and context "Detail" sends "Shop_Gjw:Detail". A null
                            // region with that context gives ":Detail", because interpolating null
                            // yields an empty string.
                            triggerRegion = $"{triggerRegion}:{triggerContext}";
                        }

                        ResponseDetailedContentEntity entity = null;

                        if (spaceResult.Data.IsPublic() || spaceResult.Data.IsScenic())
                        {
                            var request = new PublicContentLookUpRequestData
                            {
                                Id = contentId?.AsInt64(),
                                AnalyzerTriggerRegion = triggerRegion
                            };

                            entity = await FetchAsync<ResponseDetailedContentEntity>(request).ConfigureAwait(false);
                        }

                        // This is a separate if, not an else. A space reported as both public and
                        // private would send both requests, and this second response would replace
                        // the first.
                        if (spaceResult.Data.IsPrivate())
                        {
                            var request = new PrivateContentLookUpRequestData
                            {
                                Id = contentId?.AsInt64(),
                                More = true,
                                AnalyzerTriggerRegion = triggerRegion
                            };

                            entity = await FetchAsync<ResponseDetailedContentEntity>(request).ConfigureAwait(false);
                        }


                        // A null entity comes from a null fetch result or from a space that
                        // matches none of the kinds. It skips this block and ends with the
                        // "Invalid Space" failure below, even though the space lookup succeeded.
                        if (entity != null)
                        {
                            var contentDetail = DetailedContentConverter.Convert(entity);

                            // CacheContent is async void and is not awaited. It looks the space up
                            // again and writes the cache entry, possibly after this result has
                            // already been returned.
                            CacheContent(spaceId, partitionId, contentDetail);

                            // Success follows the converted value, so a response the converter
                            // maps to null is reported as a failure, and CacheContent skips it.
                            return ResultWrapper<IDetailedContent>.CreateByBoolean(contentDetail != null, contentDetail);
                        }

                    }
                    catch (Exception ex)
                    {
                        Error(ex);

                        return ResultWrapper<IDetailedContent>.CreateByBoolean(false, null, ex.Message);
                    }
                }

                return ResultWrapper<IDetailedContent>.CreateByBoolean(false, null, "Invalid Space");
            });
        }

        public async Task<ResultWrapper<IDetailedContent>> GetContentDetail(IContent content, string triggerRegion, string triggerContext)
        {
            return await GetContentDetail(content.SpaceId, content.PartitionId, content.Id, triggerRegion, triggerContext);
        }

        public async Task<ResultWrapper<string[]>> GetFamilyTypes(IContent content)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    // The RFA id sent is the content's ContentSourceId, not its Id.
                    var request = new RfaFamilyTypesRequestData
                    {
                        RfaId = content.ContentSourceId.AsInt64()
                    };

                    var results = await FetchAsync<string[]>(request).ConfigureAwait(false);

                    // A null response is reported as failure. An empty array counts as success
                    // with no type names.
                    return ResultWrapper<string[]>.CreateByBoolean(results != null, results);
                }
                catch (Exception ex)
                {
                    Error(ex);

                    return ResultWrapper<string[]>.CreateByBoolean(false, null);
                }
            });
        }

        public async Task<ResultWrapper<RfaParameterGroupEntity[]>> GetParameterGroups(IContent content, string familyTypeName)
        {
            return await SpecifyTime(async () =>
            {
                var spaceResult = await SpaceService.Lookup(content?.SpaceId).ConfigureAwait(false);

                if (spaceResult.Result == Result.Succeed)
                {
                    try
                    {
                        ResponseRfaParameterGroupEntity[] results = null;

                        // Public and scenic spaces query by the content's own Id and send the type
                        // name as SpecificationType. Private spaces below query by ContentSourceId
                        // and send it as FamilyTypeName.
                        if (spaceResult.Data.IsPublic() || spaceResult.Data.IsScenic())
                        {
                            var request = new PublicContentParametersRequestData
                            {
                                Id = content?.Id?.AsInt64(),
                                SpecificationType = familyTypeName
                            };

                            results = await FetchAsync<ResponseRfaParameterGroupEntity[]>(request).ConfigureAwait(false);
                        }

                        if (spaceResult.Data.IsPrivate())
                        {
                            var request = new RfaFamilyParametersRequestData
                            {
                                RfaId = content?.ContentSourceId?.AsInt64(),
                                FamilyTypeName = familyTypeName
                            };

                            results = await FetchAsync<ResponseRfaParameterGroupEntity[]>(request).ConfigureAwait(false);
                        }

                        // Each response group is mapped through RfaParameterGroupConverter. A null
                        // response gives failure with null data, and an empty array gives success
                        // with an empty array.
                        return ResultWrapper<RfaParameterGroupEntity[]>.CreateByBoolean(results != null, results?.Select(RfaParameterGroupConverter.Convert).ToArray());
                    }
                    catch (Exception ex)
                    {
                        Error(ex);

                        return ResultWrapper<RfaParameterGroupEntity[]>.CreateByBoolean(false, null);
                    }
                }
                    
                return ResultWrapper<RfaParameterGroupEntity[]>.CreateByBoolean(false, data: null, reason: "Invalid Space");
            });
        }

        /// <summary>
        /// Unlike the overload above, this one skips the space lookup and always uses the
        /// RFA-family request with the given id.
        /// </summary>
        public async Task<ResultWrapper<RfaParameterGroupEntity[]>> GetParameterGroups(EntityId rfaId, string familyTypeName)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new RfaFamilyParametersRequestData
                    {
                        RfaId = rfaId.AsInt64(),
                        FamilyTypeName = familyTypeName
                    };

                    var results = await FetchAsync<ResponseRfaParameterGroupEntity[]>(request).ConfigureAwait(false);

                    return ResultWrapper<RfaParameterGroupEntity[]>.CreateByBoolean(results != null, results?.Select(RfaParameterGroupConverter.Convert).ToArray());
                }
                catch (Exception ex)
                {
                    Error(ex);

                    return ResultWrapper<RfaParameterGroupEntity[]>.CreateByBoolean(false, null);
                }
            });
        }

        /// <summary>
        /// Overwrites the space and partition on the content with the ids the caller passed, so the
        /// cached item carries the ids it was requested under.
        /// </summary>
        private static void FillDomainInfo(IContent content, EntityId spaceId, EntityId partitionId)
        {
            if (content == null)
            {
                return;
            }

            content.SpaceId = spaceId;

            content.PartitionId = partitionId;
        }

        private async void CacheContent(EntityId spaceId, EntityId partitionId, IDetailedContent content)
        {
            if (content == null)
            {
                return;
            }

            FillDomainInfo(content, spaceId,partitionId);

            // Only public and private spaces are stored. A scenic space is neither, so its content
            // is never cached and every scenic lookup goes to the server.
            var space = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

            if (space.Result == Result.Succeed)
            {
                if (space.Data.IsPublic())
                {
                    var contentCache = new Tuple<IDetailedContent, DateTime>(content, DateTime.Now);

                    // AddOrUpdate replaces any existing entry with the same tuple. A refetch after
                    // expiry therefore resets the timestamp rather than keeping the old one.
                    PublicCache.AddOrUpdate(content.Id, contentCache, (id, c) => contentCache);
                }

                if (space.Data.IsPrivate())
                {
                    var contentCache = new Tuple<IDetailedContent, DateTime>(content, DateTime.Now);

                    PrivateCache.AddOrUpdate(content.Id, contentCache, (id, c) => contentCache);
                }
            }
        }

        private IDetailedContent GetFromCache(SpaceEntity space, EntityId contentId)
        {
            // && binds tighter than ||, so each cache is consulted only for its own space kind,
            // and the shared out variable holds whichever entry was found. A space that is neither
            // public nor private reaches neither lookup and returns null.
            if (space.IsPublic() && PublicCache.TryGetValue(contentId, out var cache) || space.IsPrivate() && PrivateCache.TryGetValue(contentId, out cache))
            {
                // The comparison is inclusive, so an entry exactly CacheExpireTime old is still
                // returned. Expired entries are not removed; they stay until the next successful
                // fetch overwrites them.
                if (DateTime.Now - cache.Item2 <= CacheExpireTime)
                {
                    return cache.Item1;
                }
            }

            return null;
        }
    }
}
