/*
 * Loads category lists from the remote service and builds trees from them by hanging each category
 * under the category whose Id equals its ParentId. GetCategory loads a list, sets each
 * FilteredCount to TotalCount and keeps the list: the id-based overload keeps it in Categories and
 * the space overload keeps it in SpaceCategories. The matching UpdateCategories overload then
 * refetches with filters and rewrites FilteredCount on those kept objects, so it changes nothing
 * until GetCategory has run. The fetching getters run inside SpecifyTime and turn an exception
 * into a failed result carrying its message after passing it to Error.
 */
using Braletor.Goujianwu.Core.Compatibility;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Core.Util;
using Braletor.Goujianwu.Services.Entities.V1;
using Braletor.Goujianwu.Services.Requests;
using Braletor.Goujianwu.Services.Requests.CollectedContent;
using Braletor.Goujianwu.Services.Requests.V1.Category;
using Braletor.Goujianwu.Tools.Basic;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PublicResponseCategoryEntity = Braletor.Goujianwu.Services.Entities.ResponseCategoryEntity;
using PublicSearchCategoryRequestData = Braletor.Goujianwu.Services.Requests.Category.PublicSearchCategoryRequestData;

namespace Braletor.Goujianwu.Services.Services
{
    internal class CategoryService : HttpService, ICategoryService
    {
        public CategoryService() : base("business")
        {
        }

        /// <summary>
        /// Replaced by every GetCategory(categoryId, ...) call, and null when that fetch answered
        /// null; it holds the same objects as the returned tree, so UpdateCategories(categoryId,
        /// ...) changes the counts that tree shows.
        /// </summary>
        private List<ICategory> Categories { get; set; }

        /// <summary>
        /// The categories of each space as GetCategory(spaceId, criteria) last loaded them, so
        /// UpdateCategories(spaceId, criteria) can rewrite their filtered counts.
        /// </summary>
        private ConcurrentDictionary<EntityId, List<ICategory>> SpaceCategories { get; } = new ConcurrentDictionary<EntityId, List<ICategory>>();

        /// <summary>
        /// Id 0 is the fallback root when criteria gives no CategoryId; GetCategories(keyword,
        /// version) also gives its leading all-categories entry CategoryId 0.
        /// </summary>
        public EntityId RootCategoryId { get; } = new EntityId(0);


        /// <summary>
        /// 递归组装主题词树
        /// </summary>
        /// <param name="categories">带有父子关联关系的分类词汇集</param>
        /// <param name="rootCategory">主题词根节点</param>
        /// <returns>树型结构的分类词汇</returns>
        private ICategory AssembleToCategoryTree(List<ICategory> categories, ICategory rootCategory)
        {
            if (categories == null || rootCategory == null)
            {
                return null;
            }

            // Each node scans the whole list, so a tree of n categories costs about n²
            // comparisons; children keep the list's order, which the callers here sort by Weight.
            categories.ForEach(category =>
            {
                if (category.ParentId == rootCategory.Id)
                {
                    if (rootCategory.Children == null)
                    {
                        rootCategory.Children = new List<ICategory>();
                    }

                    // The Contains check also ends the recursion on a parent cycle: with
                    // A.ParentId = B and B.ParentId = A, starting at A adds B, then A under B, and
                    // the second visit of A finds B already among its children and stops.
                    if (!rootCategory.Children.Contains(category))
                    {
                        rootCategory.Children.Add(category);
                        AssembleToCategoryTree(categories, category);
                    }
                }
            });

            return rootCategory;
        }

        /// <summary>
        /// Hangs the fetched categories of a space under criteria.CategoryId (the root category when
        /// unset) and gives that node.
        /// </summary>
        private ICategory AssembleToCategoryTree(List<ICategory> categories, ListCategoryCriteriaEntity criteria)
        {
            // A null criteria and a null CategoryId both fall back to id 0; if no fetched category
            // has that id, the inner call gets a null root and returns null.
            var rootId = criteria?.CategoryId ?? RootCategoryId;
            return AssembleToCategoryTree(categories, categories?.FirstOrDefault(node => node.Id == rootId));
        }

        /// <summary>
        /// 将树型结构的分类词汇展开为列表
        /// </summary>
        /// <param name="categoryTree">树型结构的分类词汇</param>
        /// <param name="categoryList">带有父子关联关系的分类词汇集</param>
        private void DisAssembleCategoryTree(ICategory categoryTree, List<ICategory> categoryList)
        {
            if (categoryTree == null)
            {
                return;
            }

            if (categoryList == null)
            {
                categoryList = new List<ICategory>();
            }

            // Nodes are added in pre-order, with each node ahead of its descendants and siblings
            // in Children order.
            categoryList.Add(categoryTree);

            categoryTree.Children?.ForEach(subTree =>
            {
                DisAssembleCategoryTree(subTree, categoryList);
            });

            // Clearing after the subtrees are added dismantles the tree in place, so each node
            // that had a Children list ends with an empty one.
            categoryTree.Children?.Clear();
        }

        /// <summary>
        /// Fetches the list for categoryId, sorts it by Weight and returns the node whose Id equals
        /// categoryId with its subtree hung beneath it; if no node matches, the result fails with
        /// an empty message.
        /// </summary>
        public async Task<ResultWrapper<ICategory>> GetCategory(EntityId categoryId, string version, string platform, bool recursive = false)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    // Platform is sent in lower case, and a null platform stays null.
                    var request = new CategoryCollectionRequestData()
                    {
                        CategoryId = categoryId.AsInt32(),
                        Recursive = recursive,
                        Platform = platform?.ToLower(),
                        Version = version
                    };

                    // A null answer leaves Categories null, and the null-conditional chain stops
                    // there; OrderBy is stable, so equal weights keep the service's order.
                    Categories = (await FetchAsync<List<ResponseCategoryEntity>>(request).ConfigureAwait(false))?.OrderBy(entity => entity.Weight)?.Cast<ICategory>()?.ToList();

                    // No filter has been applied yet, so the filtered count starts equal to the
                    // total until UpdateCategories overwrites it.
                    Categories?.ForEach(category => category.FilteredCount = category.TotalCount);

                    var tree = AssembleToCategoryTree(Categories, Categories?.FirstOrDefault(node => node.Id == categoryId));
                    return ResultWrapper<ICategory>.CreateByBoolean(tree != null, tree, "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<ICategory>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        /// <summary>
        /// contentId is sent as ShopComponentId, and a null contentId sends null; the answer is
        /// returned flat in the service's order with no tree building, so only a null answer fails
        /// and an empty list succeeds.
        /// </summary>
        public async Task<ResultWrapper<ICategory[]>> GetBelongToCategories(EntityId contentId)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new BelongToCategoryCollectionRequestData
                    {
                        ShopComponentId = contentId?.AsInt32()
                    };

                    var belongToCategories = await FetchAsync<List<ResponseCategoryEntity>>(request).ConfigureAwait(false);

                    var categories = belongToCategories?.ToArray().Cast<ICategory>().ToArray();

                    if (categories == null)
                    {
                        return ResultWrapper.CreateByBoolean<ICategory[]>(false, null, $"Fail to get categories that the content of content_id '{contentId}' belongs to");
                    }

                    return ResultWrapper.CreateByBoolean(true, categories, "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<ICategory[]>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        public async Task<ResultWrapper<ICategory[]>> GetCategories(string keyword, string version)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var request = new PublicSearchCategoryRequestData
                    {
                        Keyword = keyword,
                        AppVersion = version
                    };

                    // The leading entry is added before the fetch, so a successful result always
                    // has at least one element; its entries are not sorted by Weight.
                    var result = new List<PublicResponseCategoryEntity>
                                 {
                                     new PublicResponseCategoryEntity
                                     {
                                         CategoryId = 0,
                                         Name = "全部分类"
                                     }
                                 };

                    var categoryEntities = await FetchAsync<List<PublicResponseCategoryEntity>>(request).ConfigureAwait(false);

                    // A null answer fails instead of returning the leading entry alone.
                    if (categoryEntities == null)
                    {
                        return ResultWrapper<ICategory[]>.CreateByBoolean(false, null, "获取主题词失败");
                    }

                    result.AddRange(categoryEntities);

                    return ResultWrapper<ICategory[]>.CreateByBoolean(true, result.Cast<ICategory>().ToArray(), "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<ICategory[]>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        /// <summary>
        /// The space's categories as a list, each hung under its parent as GetCategory(spaceId, criteria) does.
        /// </summary>
        public async Task<ResultWrapper<List<ICategory>>> GetCategories(EntityId spaceId, ListCategoryCriteriaEntity criteria)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    // Unlike GetCategory(spaceId, criteria), this neither resets FilteredCount nor
                    // stores the list in SpaceCategories, so UpdateCategories(spaceId, ...) never
                    // sees these objects.
                    var categories = await FetchSpaceCategories(spaceId, criteria).ConfigureAwait(false);
                    // The returned root is discarded, because the call is made only to fill
                    // Children on the nodes reachable from that root; other nodes get no children
                    // attached.
                    AssembleToCategoryTree(categories, criteria);
                    // A null list, from a space with no request type or from a null answer, fails
                    // with "Invalid Space", while an empty list succeeds.
                    return ResultWrapper<List<ICategory>>.CreateByBoolean(categories != null, categories, categories == null ? "Invalid Space" : "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<List<ICategory>>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        /// <summary>
        /// The tree of the space's categories under criteria.CategoryId (the root category when
        /// unset); the loaded categories are kept for UpdateCategories.
        /// </summary>
        public async Task<ResultWrapper<ICategory>> GetCategory(EntityId spaceId, ListCategoryCriteriaEntity criteria)
        {
            return await SpecifyTime(async () =>
            {
                try
                {
                    var categories = await FetchSpaceCategories(spaceId, criteria).ConfigureAwait(false);
                    if (categories == null)
                    {
                        return ResultWrapper<ICategory>.CreateByBoolean(false, null, "Invalid Space");
                    }

                    categories.ForEach(category => category.FilteredCount = category.TotalCount);
                    // This overwrites any earlier list for the space, so the last GetCategory call
                    // per space decides which objects UpdateCategories will change.
                    SpaceCategories[spaceId] = categories;

                    var tree = AssembleToCategoryTree(categories, criteria);
                    // If no category has the root id the result fails with an empty message,
                    // although the list has already been stored.
                    return ResultWrapper<ICategory>.CreateByBoolean(tree != null, tree, "");
                }
                catch (Exception e)
                {
                    Error(e);
                    return ResultWrapper<ICategory>.CreateByBoolean(false, null, e.Message);
                }
            });
        }

        public Task<ResultWrapper<int>> GetCategoryContentCount(EntityId categoryId)
        {
            return Task.FromResult(ResultWrapper<int>.CreateByBoolean(true, 0, ""));
        }

        /// <summary>
        /// Refetches with the given filters and copies each returned TotalCount into FilteredCount
        /// of the category with the same Id in Categories.
        /// </summary>
        public async Task UpdateCategories(EntityId categoryId, bool? isParametric, string keyword, string subject, string platform, string version)
        {
            try
            {
                var request = new CategoryCollectionRequestData()
                {
                    CategoryId = categoryId?.AsInt32(),
                    IsParametric = isParametric,
                    Keyword = keyword,
                    Subject = subject,
                    Platform = platform?.ToLower(),
                    Version = version
                };

                var updatedCategories = (await FetchAsync<List<ResponseCategoryEntity>>(request).ConfigureAwait(false))?.Cast<ICategory>().ToList();

                // A null answer sets every count to 0; each lookup scans the fetched list, so n
                // kept and m fetched categories cost about n·m comparisons.
                Categories?.ForEach(category =>
                {
                    // 筛选后为0
                    var node = updatedCategories?.FirstOrDefault(c => c.Id == category.Id);

                    if (node != null)
                    {
                        category.FilteredCount = node.TotalCount;
                    }
                    else
                    {
                        category.FilteredCount = 0;
                    }
                });
            }
            catch (Exception e)
            {
                // The exception is not rethrown; because the fetch comes before the loop, a failed
                // fetch leaves every count as it was.
                Error(e);
            }
        }

        /// <summary>
        /// Rewrites the filtered counts of the categories GetCategory(spaceId, criteria) loaded;
        /// categories missing from the filtered answer get 0. Failures are logged and swallowed.
        /// </summary>
        public async Task UpdateCategories(EntityId spaceId, ListCategoryCriteriaEntity criteria)
        {
            try
            {
                // The fetch happens before the lookup, so a request is sent even when no list is
                // stored for the space.
                var updatedCategories = await FetchSpaceCategories(spaceId, criteria).ConfigureAwait(false);

                // The freshly fetched objects are read only for their TotalCount; the stored
                // objects are the ones changed.
                if (SpaceCategories.TryGetValue(spaceId, out var categories))
                {
                    categories.ForEach(category =>
                    {
                        var node = updatedCategories?.FirstOrDefault(c => c.Id == category.Id);
                        // For example, stored category 5 and fetched node 5 with TotalCount 3
                        // leave FilteredCount 3, and a null fetch answer sets every count to 0.
                        category.FilteredCount = node?.TotalCount ?? 0;
                    });
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// The flat category list of an enterprise space, of the components or templates shared
        /// to it, or of the user's favourites, ordered by Weight; null for any other space.
        /// </summary>
        private async Task<List<ICategory>> FetchSpaceCategories(EntityId spaceId, ListCategoryCriteriaEntity criteria)
        {
            // request stays null unless spaceId matches one of the checks below, each of which
            // replaces any earlier choice.
            BaseRequestData request = null;
            // PlatformVersion goes as text to enterprise spaces but as a number to shared spaces;
            // a missing or non-numeric value such as "3.1" becomes null.
            var version = int.TryParse(criteria?.PlatformVersion, out var v) ? v : (int?)null;

            // CategoryType is "template" for EnterpriseSpaceId and "component" for
            // EnterpriseComponentsSpaceId.
            if (Constant.EnterpriseSpaceId.Equals(spaceId) || Constant.EnterpriseComponentsSpaceId.Equals(spaceId))
            {
                request = new EnterpriseCategoryCollectionRequestData
                {
                    CategoryType = Constant.EnterpriseSpaceId.Equals(spaceId) ? "template" : "component",
                    CategoryId = criteria?.CategoryId?.AsInt32(),
                    UploadUserId = criteria?.UploadUserId?.AsInt64(),
                    IsParametric = criteria?.IsParametric,
                    Keyword = criteria?.Keyword,
                    Version = criteria?.PlatformVersion
                };
            }

            // Shared spaces filter by Status and uploader and do not send CategoryId or
            // IsParametric.
            if (SpaceEntityMixin.SharedComponentsSpaceId.Equals(spaceId))
            {
                request = new SharedComponentCategoryCollectionRequestData
                {
                    Keyword = criteria?.Keyword,
                    Status = criteria?.Status,
                    UploadUserId = criteria?.UploadUserId?.AsInt64(),
                    Version = version
                };
            }

            if (SpaceEntityMixin.SharedTemplatesSpaceId.Equals(spaceId))
            {
                request = new SharedTempletCategoryCollectionRequestData
                {
                    Keyword = criteria?.Keyword,
                    Status = criteria?.Status,
                    UploadUserId = criteria?.UploadUserId?.AsInt64(),
                    Version = version
                };
            }

            // Favourites always request the full hierarchy below CategoryId and send no uploader,
            // status or version filter.
            if (SpaceEntityMixin.CollectedId.Equals(spaceId))
            {
                request = new CollectedCategoriesListRequestData
                {
                    CategoryId = criteria?.CategoryId?.AsInt32(),
                    Keyword = criteria?.Keyword,
                    Recursive = true
                };
            }

            if (request == null)
            {
                return null;
            }

            // A null answer gives null, which the callers report in the same way as a space with
            // no request type.
            return (await FetchAsync<List<ResponseCategoryEntity>>(request).ConfigureAwait(false))?.OrderBy(entity => entity.Weight).Cast<ICategory>().ToList();
        }
    }
}
