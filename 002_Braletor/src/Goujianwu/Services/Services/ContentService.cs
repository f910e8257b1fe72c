/*
 * Implements the content operations of the business HTTP service. Each public method looks up the
 * target space through the space service, builds a request type that matches the space kind
 * (public, scenic, private, enterprise, shared or collected) and sends it with FetchAsync inside
 * SpecifyTime. Server replies are turned into IContent or collection entities by converters
 * resolved lazily from Container. Contents returned by lookups, listings, creations and single
 * alterations are stamped with their space and partition and put into a public or a private
 * in-memory cache, which LookUp serves for one minute. Batch operations first register their ids
 * with CommitOperation and pass the returned key in the follow-up request, while server errors are
 * logged with Error and reported as a false ResultWrapper carrying the exception message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Entities.Domain.Creation;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Util;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Entities.V1;
using Braletor.Goujianwu.Services.Requests;
using Braletor.Goujianwu.Services.Requests.CollectedContent;
using Braletor.Goujianwu.Services.Requests.Content;
using Braletor.Goujianwu.Services.Requests.Operation;
using Braletor.Goujianwu.Services.Requests.Store;
using Braletor.Goujianwu.Services.Requests.V1.EnterpriseContent;
using Braletor.Goujianwu.Services.Requests.V1.EnterpriseTemplet;
using Braletor.Goujianwu.Services.Requests.V1.PublicContent;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;

namespace Braletor.Goujianwu.Services.Services
{
	/// <summary>
	/// Errors from server requests are caught inside the methods and come back as false results
	/// whose reason is the exception message.
	/// </summary>
	internal class ContentService : HttpService, IContentService
	{
		/// <summary>
		/// Maximum age of a cache entry that GetFromCache still returns: an entry stored 50 seconds
		/// ago is served, while one stored 70 seconds ago counts as expired and LookUp fetches the
		/// content again.
		/// </summary>
		private TimeSpan CacheExpireTime { get; } = TimeSpan.FromMinutes(1d);

		public ContentService() : base("business")
		{
			// Only the private cache is cleared when the user signs out; public entries survive
			// and age out through CacheExpireTime. Reading UserService here resolves it from
			// Container during construction.
			UserService.UserSignedOut += (sender, args) =>
			{
				PrivateCache.Clear();
			};
		}

		/// <summary>
		/// Converters and services below are resolved from Container on first access and kept in
		/// the backing fields at the end of the class, so later calls reuse the same instance.
		/// </summary>
		private IConverter<ResponseContentEntity, IContent> ContentConverter => _contentConverter ??
			(_contentConverter = Container.GetService<IConverter<ResponseContentEntity, IContent>>());

		private IConverter<ResponseContentProcessEntity, ContentProcessEntity> ContentProcessConverter => _contentProcessConverter ??
			(_contentProcessConverter = Container.GetService<IConverter<ResponseContentProcessEntity, ContentProcessEntity>>());

		private IConverter<ResponseContentCollectionEntity, ContentCollectionEntity> ContentsConverter => _contentsConverter ??
			(_contentsConverter = Container.GetService<IConverter<ResponseContentCollectionEntity, ContentCollectionEntity>>());

		/// <summary>
		/// Both caches map a content id to the content and the local time it was stored; each
		/// dictionary is created on first use.
		/// </summary>
		private ConcurrentDictionary<EntityId, Tuple<IContent, DateTime>> PrivateCache => _privateCache ??
			(_privateCache = new ConcurrentDictionary<EntityId, Tuple<IContent, DateTime>>());

		private ConcurrentDictionary<EntityId, Tuple<IContent, DateTime>> PublicCache => _publicCache ??
			(_publicCache = new ConcurrentDictionary<EntityId, Tuple<IContent, DateTime>>());

		private ISpaceService SpaceService => _spaceService ?? (_spaceService = Container.GetService<ISpaceService>());

		private IUserService UserService => _userService ?? (_userService = Container.GetService<IUserService>());

		/// <summary>
		/// Renames or moves one private content. Public spaces are rejected as not supported, and a
		/// failed lookup or a space that is neither public nor private ends in the "Invalid Space"
		/// result.
		/// </summary>
		public async Task<ResultWrapper> Alter(EntityId spaceId, EntityId partitionId, AlterEntity<IContent> alter)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					if (spaceResult.Data.IsPublic())
					{
						return ResultWrapper.CreateByBoolean(false, ResultReason.NotSupported);
					}

					if (spaceResult.Data.IsPrivate())
					{
						try
						{
							var alterData = new PrivateContentMutationRequestData
							{
								Id = alter.Original.Id.AsInt64()
							};

							// Only properties that differ between Original and Altered go into the
							// request, so a rename alone sends just Id and ContentName and leaves
							// ParentId unset.
							if (alter.Original.Name != alter.Altered.Name)
							{
								alterData.ContentName = alter.Altered.Name;
							}

							if (alter.Original.ParentContentId != alter.Altered.ParentContentId)
							{
								alterData.ParentId = alter.Altered.ParentContentId.AsInt64();
							}

							var fetchResult = await FetchAsync<object>(alterData).ConfigureAwait(false);
							// Success means FetchAsync returned a non-null object; the altered
							// content then replaces the cached copy. CacheContent is not awaited,
							// so the result can return before the cache write finishes.
							if (fetchResult != null)
							{
								CacheContent(spaceId, partitionId, alter.Altered);
							}

							return ResultWrapper.CreateByBoolean(fetchResult != null, "");
						}
						catch (Exception e)
						{
							Error(e);
							return ResultWrapper.CreateByBoolean(false, e.Message);
						}
					}
				}

				return ResultWrapper.CreateByBoolean(false, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Applies one property change to several private contents in a single batch request; the
		/// ids are first registered with CommitOperation and the returned key identifies them in
		/// the mutation request.
		/// </summary>
		public async Task<ResultWrapper> Alter(EntityId spaceId, EntityId partitionId, AlterEntityCollection<IContent> alter)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					if (spaceResult.Data.IsPublic())
					{
						return ResultWrapper.CreateByBoolean(false, ResultReason.NotSupported);
					}

					if (spaceResult.Data.IsPrivate())
					{
						try
						{
							var request = new PrivateContentBatchMutationRequestData
							{
								OperationKey = await CommitOperation(alter.Original.Select(content => content.Id)).ConfigureAwait(false)
							};

							// alter.Value must match the property: a string for Name, an EntityId
							// for Parent. A mismatched type throws InvalidCastException, which the
							// catch turns into a false result; a property not listed here sets no
							// field, so only the key is sent.
							switch (alter.Property)
							{
								case AlterableProperty.Name: request.Name = (string) alter.Value; break;
								case AlterableProperty.Parent: request.ParentId = ((EntityId) alter.Value).AsInt64(); break;
							}

							// Unlike the single-content overload, this path does not touch the
							// cache.
							var fetchResult = await FetchAsync<object>(request).ConfigureAwait(false);
							return ResultWrapper.CreateByBoolean(fetchResult != null, "");
						}
						catch (Exception e)
						{
							Error(e);
							return ResultWrapper.CreateByBoolean(false, e.Message);
						}
					}
				}

				return ResultWrapper.CreateByBoolean(false, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Removes the contents from the user's collection in one request; Data is true when the
		/// server accepted it.
		/// </summary>
		public async Task<ResultWrapper<bool>> BatchRemoveContentFromCollectedZone(IEnumerable<string> contentIds)
		{
			return await SpecifyTime(async () =>
			{
				try
				{
					// A null contentIds gives a null Ids list rather than an exception; both the
					// success flag and the Data value come from whether the server returned a
					// non-null reply.
					var request = new BatchRemoveContentFromCollectedRequestData
					{
						Ids = contentIds?.ToList()
					};

					var fetchResult = await FetchAsync<object>(request).ConfigureAwait(false);
					return ResultWrapper<bool>.CreateByBoolean(fetchResult != null, fetchResult != null, "");
				}
				catch (Exception e)
				{
					Error(e);
					return ResultWrapper<bool>.CreateByBoolean(false, false, e.Message);
				}
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Asks the server for the processing status of several private contents at once,
		/// identified by an operation key, and converts each returned status entry with
		/// ContentProcessConverter.
		/// </summary>
		public async Task<ResultWrapper<ContentProcessEntity[]>> CheckIsProcessed(EntityId spaceId, EntityId partitionId, EntityId[] contentIds)
		{
			return await SpecifyTime(async () =>
			{
				// A null or empty id array is rejected before the space is looked up, so no
				// request is made.
				if (contentIds == null || contentIds.Length == 0)
				{
					return ResultWrapper<ContentProcessEntity[]>.CreateByBoolean(false, null, "No contents requested");
				}

				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					if (spaceResult.Data.IsPublic())
					{
						return ResultWrapper<ContentProcessEntity[]>.CreateByBoolean(false, null, ResultReason.NotSupported);
					}

					if (spaceResult.Data.IsPrivate())
					{
						try
						{
							var requestData = new PrivateContentBatchProcessingStatusRequestData
							{
								OperationKey = await CommitOperation(contentIds).ConfigureAwait(false)
							};

							var fetchResult = await FetchAsync<ResponseContentProcessEntity[]>(requestData).ConfigureAwait(false);

							return ResultWrapper<ContentProcessEntity[]>.CreateByBoolean(fetchResult != null,
								fetchResult?.Select(ContentProcessConverter.Convert).ToArray(), "");
						}
						catch (Exception e)
						{
							Error(e);
							return ResultWrapper<ContentProcessEntity[]>.CreateByBoolean(false, null, e.Message);
						}
					}
				}

				return ResultWrapper<ContentProcessEntity[]>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Creates one content. The two shared enterprise spaces skip the space lookup and go to
		/// ShareContent; private spaces pick a helper by creation.Action; public spaces are not
		/// supported.
		/// </summary>
		public async Task<ResultWrapper<IContent>> Create(EntityId spaceId, EntityId partitionId, ContentCreationData creation, string triggerRegion = null)
		{
			var result = await SpecifyTime(async () =>
			{
				if (SpaceEntityMixin.SharedComponentsSpaceId.Equals(spaceId) || SpaceEntityMixin.SharedTemplatesSpaceId.Equals(spaceId))
				{
					return await ShareContent(spaceId, creation).ConfigureAwait(false);
				}

				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);
				if (spaceResult.Result == Result.OK)
				{
					if (spaceResult.Data.IsPublic())
					{
						return ResultWrapper<IContent>.CreateByBoolean(false, null, ResultReason.NotSupported);
					}

					if (spaceResult.Data.IsPrivate())
					{
						IContent createdContent = null;

						// Each helper logs its own errors and returns null, so a failed creation
						// reports false with an empty reason; an action not listed here also
						// leaves createdContent null.
						switch (creation.Action)
						{
							case ContentCreationAction.Directory:
								createdContent = await CreateDirectory(creation).ConfigureAwait(false);
								break;
							case ContentCreationAction.File:
								createdContent = await UploadContent(creation).ConfigureAwait(false);
								break;
							case ContentCreationAction.Analysis:
								createdContent = await CollectContent(creation, triggerRegion).ConfigureAwait(false);
								break;
							case ContentCreationAction.Copy:
								createdContent = await CopyContent(creation).ConfigureAwait(false);
								break;
						}

						// Caching the new content lets a LookUp within the next minute be answered
						// without a server call.
						if (createdContent != null)
						{
							CacheContent(spaceId, partitionId, createdContent);
						}

						return ResultWrapper<IContent>.CreateByBoolean(createdContent != null, createdContent, "");
					}
				}

				return ResultWrapper<IContent>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);

			return result;
		}

		/// <summary>
		/// Batch creation handles only the Copy action; any other action yields a false result with
		/// an empty reason. Each copied content is cached one after another.
		/// </summary>
		public async Task<ResultWrapper<IContent[]>> Create(EntityId spaceId, EntityId partitionId, ContentsCreationData creation)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					if (spaceResult.Data.IsPublic())
					{
						return ResultWrapper<IContent[]>.CreateByBoolean(false, null, ResultReason.NotSupported);
					}

					if (spaceResult.Data.IsPrivate())
					{
						IContent[] copiedContents = null;

						switch (creation.Action)
						{
							case ContentsCreationAction.Copy:
								copiedContents = await CopyContents(creation).ConfigureAwait(false);
								break;
						}

						if (copiedContents != null)
						{
							copiedContents.ToList().ForEach(content => CacheContent(spaceId, partitionId, content));
						}

						return ResultWrapper<IContent[]>.CreateByBoolean(copiedContents != null, copiedContents, "");
					}
				}

				return ResultWrapper<IContent[]>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Deletes one or more private contents; an empty array is rejected before any space lookup
		/// or request.
		/// </summary>
		public async Task<ResultWrapper> Delete(EntityId spaceId, EntityId partitionId, EntityId[] contentIds)
		{
			return await SpecifyTime(async () =>
			{
				if (contentIds.Length == 0)
				{
					return await Task.FromResult(ResultWrapper.CreateByBoolean(false, "No Content Specified"));
				}

				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					try
					{
						if (spaceResult.Data.IsPublic())
						{
							return ResultWrapper.CreateByBoolean(false, ResultReason.NotSupported);
						}

						if (spaceResult.Data.IsPrivate())
						{
							try
							{
								BaseRequestData privateContent;
								// A single id is deleted by a direct request carrying its numeric
								// id; two or more go through the batch request, which needs an
								// operation key first, so three ids cost two server calls, one to
								// commit and one to delete.
								if (contentIds.Length == 1)
								{
									privateContent = new PrivateContentDeletionRequestData
									{
										Id = contentIds[0].AsInt64()
									};
								}
								else
								{
									privateContent = new PrivateContentBatchDeletionRequestData
									{
										OperationKey = await CommitOperation(contentIds).ConfigureAwait(false)
									};
								}

								var fetchResult = await FetchAsync<object>(privateContent).ConfigureAwait(false);
								return ResultWrapper.CreateByBoolean(fetchResult != null, "");
							}
							catch (Exception e)
							{
								Error(e);
								return ResultWrapper.CreateByBoolean(false, e.Message);
							}
						}
					}
					catch (Exception e)
					{
						Error(e);
						return ResultWrapper.CreateByBoolean(false, e.Message);
					}
				}

				return ResultWrapper.CreateByBoolean(false, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Downloads a content into memory by passing a new MemoryStream to the stream overload,
		/// then rewinds it so the caller reads from the first byte. The stream is returned together
		/// with that overload's result and reason, whatever it holds; version is left null, so the
		/// other overload falls back to the app version.
		/// </summary>
		public async Task<ResultWrapper<Stream>> FetchData(EntityId spaceId, EntityId partitionId, EntityId contentId, IProgress progressHandler, string platform, string triggerRegion = null, string triggerContext = null)
		{
			try
			{
				var stream = new MemoryStream();
				var resultWrapper = await FetchData(spaceId, partitionId, contentId, stream, progressHandler, platform, triggerRegion: triggerRegion, triggerContext: triggerContext);
				stream.Seek(0, SeekOrigin.Begin);
				return ResultWrapper<Stream>.CreateByBoolean(resultWrapper.Result == Result.OK, stream, resultWrapper.Reason);
			}
			catch (Exception e)
			{
				Error(e);
				return ResultWrapper<Stream>.CreateByBoolean(false, null, e.Message);
			}
		}

		/// <summary>
		/// Gets a download URL for the content from the server and copies the file behind it into
		/// the caller's stream, reporting progress as a percentage. The caller's stream is neither
		/// rewound nor disposed here.
		/// </summary>
		public async Task<ResultWrapper> FetchData(EntityId spaceId, EntityId partitionId, EntityId contentId, Stream stream, IProgress progress, string platform, string version = null, string triggerRegion = null, string triggerContext = null)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					try
					{
						// Without an explicit region, one is chosen from the space kind; a trigger
						// context is appended after a colon, so a private space with context "x"
						// sends "Private_Cloud:x". If the space matches no kind and a context is
						// given, the region becomes ":" followed by the context.
						if (string.IsNullOrWhiteSpace(triggerRegion))
						{
							triggerRegion = spaceResult.Data.IsPublic() ? "Shop_Gjw" :
								spaceResult.Data.IsScenic() ? "Scenes" :
								spaceResult.Data.IsPrivate() ? "Private_Cloud" : null;
						}
						if (!string.IsNullOrWhiteSpace(triggerContext))
						{
							triggerRegion = triggerRegion + ":" + triggerContext;
						}

						ContentRequestData requestData = null;

						// Public and scenic spaces share the public download request, which also
						// carries the lowercased platform; the private request has no platform.
						// When the space is none of these, requestData stays null and the method
						// falls through to "Invalid Space".
						if (spaceResult.Data.IsPublic() || spaceResult.Data.IsScenic())
						{
							requestData = new PublicContentDownloadUrlRequestData
							{
								Id = contentId.AsInt64(),
								Platform = platform?.ToLower(),
								Version = version ?? Runtime.GetAppVersion(),
								AnalyzerTriggerRegion = triggerRegion
							};
						}

						if (spaceResult.Data.IsPrivate())
						{
							requestData = new PrivateContentDownloadUrlRequestData
							{
								AppVersion = version ?? Runtime.GetAppVersion(),
								Id = contentId.AsInt64(),
								AnalyzerTriggerRegion = triggerRegion
							};
						}

						if (requestData != null)
						{
							var url = await FetchAsync<string>(requestData).ConfigureAwait(false);
							// A null or blank URL is reported as a failure with a fixed reason and
							// nothing is written to the stream.
							if (string.IsNullOrWhiteSpace(url))
							{
								return ResultWrapper.CreateByBoolean(false, "获取下载链接失败");
							}

							// ResolveAsStreamWithLength yields the response stream as Item1 and a
							// length as Item2; Item1 is disposed once copying ends.
							var responseStream = new Uri(url).ResolveAsStreamWithLength();
							using (responseStream.Item1)
							{
								// The callback's byte count is divided by Item2 and scaled to a
								// percentage, so 512 over 2048 reports 25. The division is in
								// double, so a length of zero gives infinity or NaN rather than an
								// exception.
								responseStream.Item1.CopyTo(stream, 1024, bytes =>
								{
									progress?.ReportProgress(bytes/(double) responseStream.Item2*100d, contentId);
								});
							}

							return ResultWrapper.CreateByBoolean(true, "");
						}
					}
					catch (Exception e)
					{
						Error(e);
						return ResultWrapper.CreateByBoolean(false, e.Message);
					}
				}

				return ResultWrapper.CreateByBoolean(false, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Lists the versions the server has for a public content on one platform. The platform is
		/// sent lowercased and the reply is matched against the given platform ignoring case, so
		/// "Abc" picks an entry "abc". Success needs at least one version; no matching entry or an
		/// empty list gives false.
		/// </summary>
		public async Task<ResultWrapper<string[]>> GetContentVersions(EntityId contentId, string platform)
		{
			return await SpecifyTime(async () =>
			{
				try
				{
					var request = new PublicContentPlatformVersionsRequestData
					{
						ShopComponentId = contentId?.AsInt64(),
						Platform = platform?.ToLower()
					};

					var result = await FetchAsync<List<ResponsePlatformVersionsEntity>>(request).ConfigureAwait(false);
					var platformVersions = result?.FirstOrDefault(item => string.Equals(item.Platform, platform, StringComparison.InvariantCultureIgnoreCase))?.Versions;
					return ResultWrapper.CreateByBoolean(platformVersions?.Any() ?? false, platformVersions, "");
				}
				catch (Exception e)
				{
					Error(e);
					return ResultWrapper<string[]>.CreateByBoolean(false, null, e.Message);
				}
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Lists a page of contents for the criteria. The request type is chosen by a series of
		/// checks in order, and each later match replaces the earlier request, so the enterprise
		/// and collected space ids win over whatever the space kind selected.
		/// </summary>
		public async Task<ResultWrapper<ContentCollectionEntity>> ListAll(EntityId spaceId, EntityId partitionId, ListContentCriteriaEntity criteria)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					try
					{
						BaseRequestData requestData = null;

						// Public and scenic spaces use the public listing request, with CategoryId
						// defaulting to 0 when absent. In the private branch a missing CategoryId or
						// ParentId (the root) is sent as none.
						if (spaceResult.Data.IsPublic() || spaceResult.Data.IsScenic())
						{
							requestData = new PublicContentCollectionRequestData
							{
								BrandCode = criteria.BrandCode,
								CategoryId = criteria.CategoryId?.AsInt32() ?? 0,
								IsParametric = criteria.IsParametric,
								Keyword = criteria.Keyword,
								Page = criteria.Page,
								PageSize = criteria.PageCapacity,
								Platform = criteria.Platform?.ToLower(),
								ShopId = criteria.ShopId?.AsInt64(),
								SceneId = criteria.SceneId?.AsInt64(),
								Sort = (int?)criteria.Sort,
								Subject = criteria.Subject,
								Version = criteria.Version,
								AnalyzerTriggerRegion = criteria.TriggerRegion
							};
						}

						if (spaceResult.Data.IsPrivate())
						{
							requestData = new PrivateContentCollectionRequestData
							{
								CategoryId = criteria.CategoryId.AsInt32(),
								Keyword = criteria.Keyword,
								Page = criteria.Page,
								PageSize = criteria.PageCapacity,
								ParentId = criteria.ParentId.AsInt64(),
								AnalyzerTriggerRegion = criteria.TriggerRegion
							};
						}

						// The enterprise spaces: the enterprise's components, and its templates.
						if (Constant.EnterpriseComponentsSpaceId.Equals(spaceId))
						{
							requestData = new EnterpriseContentCollectionRequestData
							{
								CategoryId = criteria.CategoryId?.AsInt32(),
								IsParametric = criteria.IsParametric,
								Keyword = criteria.Keyword,
								Page = criteria.Page,
								PageSize = criteria.PageCapacity,
								SortField = criteria.SortField,
								SortOrder = criteria.SortOrder,
								UploadUserId = criteria.UploadUserId?.AsInt64(),
								Version = criteria.Version,
								AnalyzerTriggerRegion = criteria.TriggerRegion
							};
						}

						if (Constant.EnterpriseSpaceId.Equals(spaceId))
						{
							requestData = new EnterpriseTempletCollectionRequestData
							{
								TemplateCategoryId = criteria.CategoryId?.AsInt32(),
								Keyword = criteria.Keyword,
								Page = criteria.Page,
								PageSize = criteria.PageCapacity,
								SortField = criteria.SortField,
								SortOrder = criteria.SortOrder,
								UploadUserId = criteria.UploadUserId?.AsInt64(),
								Version = criteria.Version,
								AnalyzerTriggerRegion = criteria.TriggerRegion
							};
						}

						// The favourites are public components: they are kept (and placed) as such.
						if (SpaceEntityMixin.CollectedId.Equals(spaceId))
						{
							requestData = new CollectedContentCollectionRequestData
							{
								CategoryId = criteria.CategoryId?.AsInt32() ?? 0,
								Keyword = criteria.Keyword ?? "",
								Page = criteria.Page,
								PageSize = criteria.PageCapacity
							};
							// Replacing spaceId makes CacheContent tag the favourites with the
							// public space and store them in the public cache. The space lookup
							// above still used the collected id and had to succeed for this branch
							// to run.
							spaceId = SpaceEntityMixin.PublicId;
						}

						// Every listed content is cached under the space id as it stands now; if
						// no branch chose a request, the method falls through to "Invalid Space".
						if (requestData != null)
						{
							var serverCollection = await FetchAsync<ResponseContentCollectionEntity>(requestData).ConfigureAwait(false);
							var localCollection = ContentsConverter.Convert(serverCollection);
							localCollection?.ToList().ForEach(content => CacheContent(spaceId, partitionId, content));
							return ResultWrapper<ContentCollectionEntity>.CreateByBoolean(localCollection != null, localCollection, "");
						}
					}
					catch (Exception e)
					{
						Error(e);
						return ResultWrapper<ContentCollectionEntity>.CreateByBoolean(false, null, e.Message);
					}
				}

				return ResultWrapper<ContentCollectionEntity>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Lists the resources shared to the enterprise space: components for the shared components
		/// space, templates for the shared templates space. Other spaces hold no shared resources.
		/// </summary>
		public async Task<ResultWrapper<ResourceCollectionEntity>> ListAllResource(EntityId spaceId, EntityId partitionId, ListContentCriteriaEntity criteria)
		{
			return await SpecifyTime(async () =>
			{
				try
				{
					BaseRequestData requestData = null;

					if (SpaceEntityMixin.SharedComponentsSpaceId.Equals(spaceId))
					{
						requestData = new SharedEnterpriseComponentCollectionRequestData
						{
							CategoryId = criteria.CategoryId?.AsInt32(),
							Keyword = criteria.Keyword,
							Page = criteria.Page,
							PageSize = criteria.PageCapacity,
							Status = criteria.Status,
							UploadUserId = criteria.UploadUserId?.AsInt64(),
							Version = criteria.Version,
							AnalyzerTriggerRegion = criteria.TriggerRegion
						};
					}

					if (SpaceEntityMixin.SharedTemplatesSpaceId.Equals(spaceId))
					{
						requestData = new SharedEnterpriseTempletCollectionRequestData
						{
							CategoryId = criteria.CategoryId?.AsInt32(),
							Keyword = criteria.Keyword,
							Page = criteria.Page,
							PageSize = criteria.PageCapacity,
							Status = criteria.Status,
							UploadUserId = criteria.UploadUserId?.AsInt64(),
							Version = criteria.Version,
							AnalyzerTriggerRegion = criteria.TriggerRegion
						};
					}

					// No space lookup is made here, so any other space id leaves requestData null
					// and returns "Invalid Space". Each resource is converted one by one and kept
					// with the server's TotalCount; none of them are cached.
					if (requestData != null)
					{
						var serverCollection = await FetchAsync<ResponseContentCollectionEntity>(requestData).ConfigureAwait(false);
						var resources = serverCollection == null
							? null
							: new ResourceCollectionEntity(serverCollection.Select(ContentConverter.Convert).ToList(), serverCollection.TotalCount);
						return ResultWrapper<ResourceCollectionEntity>.CreateByBoolean(resources != null, resources, "");
					}
				}
				catch (Exception e)
				{
					Error(e);
					return ResultWrapper<ResourceCollectionEntity>.CreateByBoolean(false, null, e.Message);
				}

				return ResultWrapper<ResourceCollectionEntity>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Returns the parent contents of a private content, with recursive passed to the server
		/// unchanged. A scenic space matches neither branch, so parentContents stays null and the
		/// result is false with an empty reason.
		/// </summary>
		public async Task<ResultWrapper<IContent[]>> Locate(EntityId spaceId, EntityId partitionId, EntityId contentId, bool recursive)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					try
					{
						IContent[] parentContents = null;
						if (spaceResult.Data.IsPublic())
						{
							return ResultWrapper<IContent[]>.CreateByBoolean(false, null, ResultReason.NotSupported);
						}

						if (spaceResult.Data.IsPrivate())
						{
							try
							{
								var requestData = new PrivateContentParentRequestData
								{
									Recursive = recursive,
									Id = contentId.AsInt64()
								};

								var result = await FetchAsync<ResponseContentEntity[]>(requestData).ConfigureAwait(false);
								parentContents = result?.Select(ContentConverter.Convert).ToArray();
							}
							catch (Exception e)
							{
								Error(e);
								return ResultWrapper<IContent[]>.CreateByBoolean(false, null, e.Message);
							}
						}

						return ResultWrapper<IContent[]>.CreateByBoolean(parentContents != null, parentContents, "");
					}
					catch (Exception e)
					{
						Error(e);
						return ResultWrapper<IContent[]>.CreateByBoolean(false, null, e.Message);
					}
				}

				return ResultWrapper<IContent[]>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Looks up one content, answering from the cache when a fresh entry exists for the space
		/// kind. Otherwise the public or private look-up request is sent and the reply is converted
		/// and cached; a null reply falls through to the "Invalid Space" result.
		/// </summary>
		public async Task<ResultWrapper<IContent>> LookUp(EntityId spaceId, EntityId partitionId, EntityId contentId)
		{
			return await SpecifyTime(async () =>
			{
				var spaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (spaceResult.Result == Result.OK)
				{
					try
					{
						IContent localContent;
						if ((localContent = GetFromCache(spaceResult.Data, contentId)) != null)
						{
							return ResultWrapper<IContent>.CreateByBoolean(true, localContent, "");
						}

						ResponseContentEntity serverContent = null;
						if (spaceResult.Data.IsPublic() || spaceResult.Data.IsScenic())
						{
							// Scenic spaces use the public request but send their own trigger
							// region.
							var requestData = new PublicContentLookUpRequestData
							{
								Id = contentId?.AsInt64(),
								AnalyzerTriggerRegion = spaceResult.Data.IsPublic() ? "Shop_Gjw" : "Scenes"
							};
							serverContent = await FetchAsync<ResponseContentEntity>(requestData).ConfigureAwait(false);
						}

						if (spaceResult.Data.IsPrivate())
						{
							var requestData = new PrivateContentLookUpRequestData
							{
								Id = contentId?.AsInt64(),
								More = false,
								AnalyzerTriggerRegion = "Private_Cloud"
							};
							serverContent = await FetchAsync<ResponseContentEntity>(requestData).ConfigureAwait(false);
						}

						if (serverContent != null)
						{
							var cachedContent = ContentConverter.Convert(serverContent);
							if (cachedContent != null)
							{
								CacheContent(spaceId, partitionId, cachedContent);
							}

							return ResultWrapper<IContent>.CreateByBoolean(cachedContent != null, cachedContent, "");
						}
					}
					catch (Exception e)
					{
						Error(e);
						return ResultWrapper<IContent>.CreateByBoolean(false, null, e.Message);
					}
				}

				return ResultWrapper<IContent>.CreateByBoolean(false, null, "Invalid Space");
			}).ConfigureAwait(false);
		}

		/// <summary>
		/// Stamps the content with its space and partition, looks the space up again and stores the
		/// content with the current time in the cache of that space kind, replacing any entry for
		/// the same id. Scenic and other spaces are not cached. Being async void, it cannot be
		/// awaited, and its failures only reach Error.
		/// </summary>
		private async void CacheContent(EntityId spaceId, EntityId partitionId, IContent content)
		{
			try
			{
				// FillDomainInfo changes the passed object itself, so the caller's IContent
				// carries the space and partition even if the caching step then fails.
				FillDomainInfo(content, spaceId, partitionId);

				var getSpaceResult = await SpaceService.Lookup(spaceId).ConfigureAwait(false);

				if (getSpaceResult.Result == Result.OK)
				{
					try
					{
						if (getSpaceResult.Data.IsPublic())
						{
							var contentCache = new Tuple<IContent, DateTime>(content, DateTime.Now);
							PublicCache.AddOrUpdate(content.Id, contentCache, (id, c) => contentCache);
						}

						if (getSpaceResult.Data.IsPrivate())
						{
							var contentCache = new Tuple<IContent, DateTime>(content, DateTime.Now);
							PrivateCache.AddOrUpdate(content.Id, contentCache, (id, c) => contentCache);
						}
					}
					catch (Exception e)
					{
						Error(e);
					}
				}
			}
			catch (Exception e)
			{
				Error(e);
			}
		}

		/// <summary>
		/// Asks the server to create a private content by analysis of an existing source content,
		/// forwarding the trigger region; returns null on any error.
		/// </summary>
		private async Task<IContent> CollectContent(ContentCreationData creation, string triggerRegion)
		{
			try
			{
				var requestData = new PrivateContentCreationRequestData
				{
					Action = (int)ContentCreationAction.Analysis,
					Creation = new RequestContentCreationEntity
					{
						SourceId = creation.SourceContentId.AsInt64()
					},
					AnalyzerTriggerRegion = triggerRegion
				};

				var collection = await FetchAsync<ResponseContentEntity>(requestData).ConfigureAwait(false);
				return ContentConverter.Convert(collection);
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Registers a set of ids with the server and returns the key string that batch requests
		/// use to refer to them. On error it logs and returns null, which callers place in their
		/// request as the key.
		/// </summary>
		private async Task<string> CommitOperation(IEnumerable<EntityId> ids)
		{
			try
			{
				var requestData = new OperationRequestData
				{
					Ids = ids.Select(content => content.AsInt64()).ToArray()
				};

				return await FetchAsync<string>(requestData).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Copies one source content under a parent in the private space and returns the converted
		/// copy, or null on error.
		/// </summary>
		private async Task<IContent> CopyContent(ContentCreationData creation)
		{
			try
			{
				var requestData = new PrivateContentCreationRequestData
				{
					Action = (int)ContentCreationAction.Copy,
					Creation = new RequestContentCreationEntity
					{
						ParentId = creation.ParentContentId.AsInt64(),
						SourceId = creation.SourceContentId.AsInt64()
					}
				};

				var copiedContent = await FetchAsync<ResponseContentEntity>(requestData).ConfigureAwait(false);
				return ContentConverter.Convert(copiedContent);
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Copies several source contents under one parent with a batch request keyed by
		/// CommitOperation; returns null if the reply is null or any step throws.
		/// </summary>
		private async Task<IContent[]> CopyContents(ContentsCreationData creation)
		{
			try
			{
				var requestData = new PrivateContentBatchCreationRequestData
				{
					ParentId = creation.ParentContentId.AsInt64(),
					OperationKey = await CommitOperation(creation.SourceContentIds).ConfigureAwait(false)
				};

				var copiedContents = await FetchAsync<ResponseContentEntity[]>(requestData).ConfigureAwait(false);
				return copiedContents?.Select(ContentConverter.Convert).ToArray();
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Creates a private directory with the given name under the parent content and returns it
		/// converted, or null on error.
		/// </summary>
		private async Task<IContent> CreateDirectory(ContentCreationData creation)
		{
			try
			{
				var requestData = new PrivateContentCreationRequestData
				{
					Action = (int)ContentCreationAction.Directory,
					Creation = new RequestContentCreationEntity
					{
						ParentId = creation.ParentContentId.AsInt64(),
						Name = creation.Name
					}
				};

				var createdContent = await FetchAsync<ResponseContentEntity>(requestData).ConfigureAwait(false);
				return ContentConverter.Convert(createdContent);
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// A null content is ignored, so callers may pass a failed conversion result.
		/// </summary>
		private void FillDomainInfo(IContent content, EntityId spaceId, EntityId partitionId)
		{
			if (content != null)
			{
				content.SpaceId = spaceId;
				content.PartitionId = partitionId;
			}
		}

		/// <summary>
		/// Returns a cached content only when the space kind's cache holds the id and the entry is
		/// no older than CacheExpireTime. Expired entries stay in the dictionary until the next
		/// CacheContent for that id overwrites them. Scenic spaces never hit the cache here; a
		/// miss, an expired entry or an error gives null.
		/// </summary>
		private IContent GetFromCache(SpaceEntity space, EntityId contentId)
		{
			try
			{
				Tuple<IContent, DateTime> contentCache;
				// The short-circuit keeps the lookups separate: the public dictionary is searched
				// only for public spaces and the private one only for private spaces.
				if ((space.IsPublic() && PublicCache.TryGetValue(contentId, out contentCache)) ||
				    (space.IsPrivate() && PrivateCache.TryGetValue(contentId, out contentCache)))
				{
					if (DateTime.Now - contentCache.Item2 <= CacheExpireTime)
					{
						return contentCache.Item1;
					}
					Debug($"Content Cache Expired : {contentId}");
				}
				else
				{
					Debug($"No Content Cache Found : {contentId}");
				}

				return null;
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Uploads a file and creates a private content for it. The stream's MD5 is checked first;
		/// if the store already knows a source with that hash, its id is reused and no bytes are
		/// sent. Otherwise a storage policy is requested, the file is posted to the policy host as
		/// a multipart form, and the source id is read from that response. Either way, a final
		/// request creates the content under the parent.
		/// </summary>
		private async Task<IContent> UploadContent(ContentCreationData creation)
		{
			try
			{
				var md5 = creation.ContentStream.Md5();
				var storeRequestData = new StoreRequestData
				{
					Md5 = md5
				};

				// The first id the store returns decides reuse; an empty list or a null first
				// entry means the file must be uploaded.
				var storedSources = await FetchAsync<IEnumerable<long?>>(storeRequestData).ConfigureAwait(false);
				var sourceId = storedSources.FirstOrDefault();

				if (!sourceId.HasValue)
				{
					var policyRequestData = new OssPolicyRequestData
					{
						RequestStoreInfo = new RequestStoreEntity
						{
							Name = creation.Name,
							Md5 = md5
						}
					};

					var result = await FetchAsync<ResponseOssPolicyEntity>(policyRequestData).ConfigureAwait(false);
					var policy = result;
					var httpWebRequest = WebRequest.Create(new Uri(policy.Host));
					httpWebRequest.Method = "POST";

					using (var formBuilder = new Tools.Http.MultiPartFormDataBuilder())
					{
						// The policy's form fields are added before the file part, and the
						// builder's boundary goes into the Content-Type so the receiver can split
						// the parts.
						policy.FormParameters.Keys.ToList().ForEach(key => formBuilder.AddForm(key, policy.FormParameters[key]));
						formBuilder.AddFile(creation.Name, creation.ContentStream);
						httpWebRequest.ContentType = "multipart/form-data; boundary=" + formBuilder.Boundary;

						using (var buildStream = formBuilder.Build())
						{
							// ContentLength is set from the built stream before the request stream
							// is opened.
							httpWebRequest.ContentLength = buildStream.Length;

							var requestStream = httpWebRequest.GetRequestStream();
							buildStream.Seek(0, SeekOrigin.Begin);

							// Progress is reported about every 10 KiB: deliveredSection grows by
							// 4096 per chunk, reaches 12288 on the third chunk, reports and resets
							// to zero. A report also fires once delivered reaches totalLength. The
							// value reported is a byte count, not a percentage.
							var deliveredSection = 0;
							var totalLength = buildStream.Length;

							buildStream.CopyTo(requestStream, 4096, delivered =>
							{
								deliveredSection += 4096;
								if (deliveredSection >= 10*1024 || delivered >= totalLength)
								{
									creation.ProgressHandler?.ReportProgress(delivered, creation.UploadId);
									deliveredSection = 0;
								}
							});
							requestStream.Close();
							buildStream.Close();
						}
					}

					// The storage response body is logged and then parsed by ResponseHandler into
					// the source id; a parse failure ends the upload with null.
					var responseStream = httpWebRequest.GetResponse().GetResponseStream();
					var responseMessage = responseStream.AsString();
					Debug($"OSS Response:\n{responseMessage}");
					try
					{
						sourceId = ResponseHandler.HandleResponse<long?>(null, null, responseMessage);
					}
					catch (Exception e)
					{
						Error(e);
						return null;
					}
				}

				// sourceId here is either the reused id from the store or the one returned by the
				// upload.
				var createRequestData = new PrivateContentCreationRequestData
				{
					Action = (int)ContentCreationAction.File,
					Creation = new RequestContentCreationEntity
					{
						ParentId = creation.ParentContentId.AsInt64(),
						Name = creation.Name,
						SourceId = sourceId
					}
				};

				var uploadedContent = await FetchAsync<ResponseContentEntity>(createRequestData).ConfigureAwait(false);
				return ContentConverter.Convert(uploadedContent);
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Shares a content (SourceContentId, an upload of the private space) into a shared space's
		/// category (ParentContentId) by the space's creation request, as a new share (action 0).
		/// </summary>
		private async Task<ResultWrapper<IContent>> ShareContent(EntityId spaceId, ContentCreationData creation)
		{
			try
			{
				var sharing = new RequestSharedResourceCreationEntity
				{
					ContentId = creation.SourceContentId.AsInt64(),
					CategoryId = creation.ParentContentId.AsInt64()
				};
				// Any space other than the shared components space gets the templates request;
				// Create calls this only for the two shared spaces.
				var requestData = SpaceEntityMixin.SharedComponentsSpaceId.Equals(spaceId)
					? (BaseRequestData)new EnterpriseSharedComponentsCreationRequestData { Action = 0, Creation = sharing }
					: new EnterpriseSharedTempletsCreationRequestData { Action = 0, Creation = sharing };
				var shared = await FetchAsync<ResponseContentEntity>(requestData).ConfigureAwait(false);
				// Success depends on the raw reply being non-null, not on the converted content.
				return ResultWrapper<IContent>.CreateByBoolean(shared != null, ContentConverter.Convert(shared), "");
			}
			catch (Exception e)
			{
				Error(e);
				return ResultWrapper<IContent>.CreateByBoolean(false, null, e.Message);
			}
		}

		/// <summary>
		/// Backing fields for the lazily resolved properties above; they start null and are filled
		/// on first access.
		/// </summary>
		private ISpaceService _spaceService;

		private IUserService _userService;

		private IConverter<ResponseContentEntity, IContent> _contentConverter;

		private IConverter<ResponseContentProcessEntity, ContentProcessEntity> _contentProcessConverter;

		private IConverter<ResponseContentCollectionEntity, ContentCollectionEntity> _contentsConverter;

		/// <summary>
		/// Emptied by the sign-out handler set up in the constructor; the public cache has no such
		/// handler.
		/// </summary>
		private ConcurrentDictionary<EntityId, Tuple<IContent, DateTime>> _privateCache;

		private ConcurrentDictionary<EntityId, Tuple<IContent, DateTime>> _publicCache;
	}
}
