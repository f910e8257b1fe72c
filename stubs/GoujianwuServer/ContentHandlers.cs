// GoujianwuServer (stand-in for the content server, see README.md): the public library. Categories with their
// counts, component search and paging, component details, family types and parameters, download links and
// the files behind them, each user's favorites, the brands (aggregated from the components) and the scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GoujianwuServer
{
    internal static class ContentHandlers
    {
        /// <summary>
        /// Several paths lead to the same handler, so the v1 routes and the older public ones give
        /// the same replies. Handlers read each {} segment of the path through c.Arg(0) or c.Args.
        /// </summary>
        internal static void Register(Router r)
        {
            // Categories: Requests/V1/Category, Requests/Category
            r.Add("GET", "/v1/categories", CategoryList);
            r.Add("GET", "/v1/search/categories", CategoryList);
            r.Add("GET", "/v1/shop_component/{}/categories", BelongTo);
            r.Add("GET", "/public/categories/{}", CategoryTree);
            r.Add("GET", "/public/filters", Filters);
            // Components: Requests/V1/PublicContent, and the older Requests/Content public ones
            r.Add("GET", "/v1/shop_components/subjects", Subjects);
            r.Add("GET", "/v1/shop_components/brand/agg", Brands);
            r.Add("GET", "/v1/shop_components", List);
            r.Add("GET", "/v1/shop_components/{}", Detail);
            r.Add("GET", "/v1/shop_components/{}/download_url", DownloadUrl);
            r.Add("GET", "/v1/shop_components/{}/family_groups", FamilyGroups);
            r.Add("GET", "/v1/shop_components/{}/platforms", Platforms);
            r.Add("GET", "/public/contents/subject", Subjects);
            r.Add("GET", "/public/contents/_search", Search);
            r.Add("GET", "/public/contents", List);
            r.Add("GET", "/public/contents/{}", Detail);
            r.Add("GET", "/public/contents/{}/download_url", DownloadUrl);
            // Replies with the names of the component's family types, in the order of its Types
            // dictionary.
            r.Add("GET", "/rfas/{}/family_types", c => c.Db.Content(c.Arg(0)).Types.Keys.ToArray());
            r.Add("GET", "/rfas/{}/family_groups", FamilyGroups);
            // Favorites: Requests/CollectedContent
            r.Add("GET", "/favourite/component/search", FavoriteList);
            r.Add("GET", "/favourite/component/category_tree", FavoriteCategories);
            r.Add("POST", "/favourite/component/{}", Collect);
            // Two ways to remove favorites: one id taken from the path, or a JSON array of ids in
            // the body. A missing body becomes an empty array, which Uncollect rejects with
            // InvalidArgument.
            r.Add("DELETE", "/favourite/component/{}", c => Uncollect(c, new[] { c.Arg(0) }));
            r.Add("DELETE", "/favourite/component", c => Uncollect(c, (c.BodyArray ?? new JArray()).Select(t => (long)t).ToArray()));
            // Scenes: Requests/V1/Scene
            r.Add("GET", "/v1/scenes", Scenes);
            // The files behind download links
            r.Add("GET", "/files/{}/{}", File);
        }

        // ---- filtering and paging ----

        private static bool Has(string text, string word) => text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>keyword, category_id (with its subcategories), is_parametric, platform, version, subject, shop_id, brand_code, scene_id.</summary>
        internal static IEnumerable<Content> Filter(Ctx c, IEnumerable<Content> all, bool byCategory = true)
        {
            // A parameter that is absent or empty puts no limit on the results. The keyword is a
            // case-insensitive substring match against the name, subject, brand, any family type
            // name, and the Chinese or English name of any category in the component's ancestry.
            var keyword = c.Q("keyword")?.Trim();
            var parametric = c.B("is_parametric", "parametric");
            var platform = c.Q("platform");
            // A component passes if any of its versions is at or below the one asked. For example,
            // versions {2019, 2021} pass for version 2020 because of 2019.
            var version = c.L("version");
            var subject = c.Q("subject");
            // A shop_id of 0 counts as no shop filter, the same as leaving it out.
            var shop = c.L("shop_id");
            var brand = c.Q("brand_code");
            var scene = c.L("scene_id");
            // category_id also matches its subcategories through Subtree. Callers that count per
            // category pass byCategory false, so the counts are taken over the whole filtered
            // pool.
            var categories = byCategory ? c.Db.Subtree(c.L("category_id")) : null;
            // The query is deferred, so Where runs again each time the result is enumerated. The
            // parameters above are read once, when Filter is called.
            return all.Where(x =>
                (string.IsNullOrEmpty(keyword) || Has(x.Name, keyword) || Has(x.Subject, keyword) || Has(x.Brand, keyword)
                 || x.Types.Keys.Any(t => Has(t, keyword)) || c.Db.Ancestry(x.CategoryId).Any(a => Has(a.Name, keyword) || Has(a.NameEn, keyword)))
                && (categories == null || categories.Contains(x.CategoryId))
                && (!parametric.HasValue || parametric == x.Parametrics.Length > 0)
                && (string.IsNullOrEmpty(platform) || string.Equals(platform, x.Platform, StringComparison.OrdinalIgnoreCase))
                && (!version.HasValue || x.Versions.Any(v => v <= version))
                && (string.IsNullOrEmpty(subject) || string.Equals(subject, x.Subject, StringComparison.OrdinalIgnoreCase))
                && (!shop.HasValue || shop == 0 || shop == x.ShopId)
                && (string.IsNullOrEmpty(brand) || brand == x.BrandCode)
                && (!scene.HasValue || x.SceneIds.Contains(scene.Value)));
        }

        /// <summary>sort: none or 0 by score, 1 newest first, 2 by name.</summary>
        private static IEnumerable<Content> Sort(Ctx c, IEnumerable<Content> list)
        {
            // For the score order, ties are broken by ascending Id, so the order stays fixed from
            // page to page.
            switch (c.L("sort") ?? 0)
            {
                case 1: return list.OrderByDescending(x => x.Id);
                case 2: return list.OrderBy(x => x.Name, StringComparer.Ordinal);
                default: return list.OrderByDescending(x => x.Score).ThenBy(x => x.Id);
            }
        }

        /// <summary>page (or page_no) from 1, page_size; the total goes out in X-Pagination-Total-Count.</summary>
        internal static List<T> Page<T>(Ctx c, IEnumerable<T> all)
        {
            // Both values are clamped. page is at least 1, and page_size runs from 1 to 200, with
            // 30 by default. For example, page 3 with size 30 skips 60 items and takes 30.
            var list = all.ToList();
            var page = Math.Max(1, (int)(c.L("page", "page_no") ?? 1));
            var size = Math.Max(1, Math.Min(200, (int)(c.L("page_size") ?? 30)));
            // The count is taken before paging, so the total header gives the number of matches
            // across all pages.
            c.Total = list.Count;
            return list.Skip((page - 1) * size).Take(size).ToList();
        }

        // ---- replies, in the shape of Entities/ResponseContentEntity and ResponseDetailedContentEntity ----

        internal static JObject ContentJson(Ctx c, Content x)
        {
            // Without a signed-in user, collected is false. The same flag is sent under both
            // names, collected and collect.
            var user = c.UserOrNull;
            var collected = user != null && c.Db.FavoritesOf(user.Id).Contains(x.Id);
            return JObject.FromObject(new
            {
                id = x.Id, name = x.Name, categoryId = x.CategoryId, collected, collect = collected,
                parametricSize = x.Parametrics.Length, parentId = (long?)null, platforms = new[] { x.Platform },
                platformVersions = x.Versions.Select(v => new { platform = x.Platform, version = v }),
                registered = true, rfaId = x.Id, shopId = x.ShopId, score = x.Score, status = 99,
                thumbnail = x.Thumbnail, type = 0
            });
        }

        /// <summary>
        /// The steps run in order: filter, then sort, then page.
        /// </summary>
        private static object List(Ctx c) => Page(c, Sort(c, Filter(c, c.Db.Contents))).Select(x => ContentJson(c, x));

        /// <summary>
        /// The search route does no paging. It returns only the first 50 matches in sorted order.
        /// </summary>
        private static object Search(Ctx c) => Sort(c, Filter(c, c.Db.Contents)).Take(50).Select(x => ContentJson(c, x));

        private static object Detail(Ctx c)
        {
            // Detail starts from the list reply and adds the detailed fields on top.
            var x = c.Db.Content(c.Arg(0));
            var json = ContentJson(c, x);
            json["familyTypeNames"] = new JArray(x.Types.Keys.ToArray());
            json["owner"] = x.Owner;
            json["parametrics"] = new JArray(x.Parametrics);
            // With no thumbnail the array is empty. Otherwise it holds one 256x256 entry with that
            // thumbnail.
            json["thumbnailSizes"] = JArray.FromObject(x.Thumbnail == null ? new object[0] : new object[] { new { size = "256x256", thumbnails = new[] { x.Thumbnail } } });
            json["thumbnailType"] = "png";
            json["brand"] = x.Brand;
            json["subject"] = x.Subject;
            return json;
        }

        /// <summary>
        /// Lists the distinct non-empty subjects among the filtered components, in ordinal order.
        /// </summary>
        private static object Subjects(Ctx c) =>
            Filter(c, c.Db.Contents).Select(x => x.Subject).Where(s => !string.IsNullOrEmpty(s)).Distinct().OrderBy(s => s, StringComparer.Ordinal).ToArray();

        /// <summary>The file for the newest version not above the one asked (version absent: the newest).</summary>
        internal static KeyValuePair<string, string> PickFile(Content x, long? version)
        {
            // Picks the highest version at or below the one asked. DefaultIfEmpty(0) keeps Max
            // from throwing when nothing qualifies, and 0 then means there is no file. For
            // versions {2019, 2021}, asking for 2020 gives 2019, and asking for 2018 gives 0,
            // which raises RfaVersionNotFound.
            var pick = x.Versions.Where(v => !version.HasValue || v <= version).DefaultIfEmpty(0).Max();
            if (pick == 0) throw new ApiError(Codes.RfaVersionNotFound, $"component {x.Id} has no file for version {version}");
            // Files are keyed by the version written as a string.
            return x.Files.First(f => f.Key == pick.ToString());
        }

        private static object DownloadUrl(Ctx c)
        {
            var x = c.Db.Content(c.Arg(0));
            // If the platform asked differs from the component's own platform, this is an error.
            // Platforms instead replies with an empty list in that case.
            var platform = c.Q("platform");
            if (!string.IsNullOrEmpty(platform) && !string.Equals(platform, x.Platform, StringComparison.OrdinalIgnoreCase))
                throw new ApiError(Codes.GetDownloadUrlFailed, $"component {x.Id} has no {platform} file");
            var file = PickFile(x, c.L("version"));
            // The name is built from the component name, the version key and the extension of the
            // stored path. For example, "Door", key "2021" and "x/door.rfa" give "Door_2021.rfa".
            var name = x.Name + "_" + file.Key + System.IO.Path.GetExtension(file.Value);
            // The file's bytes are read inside the delegate, not here, so they are read only when
            // it is invoked.
            return c.Db.DownloadUrl(c.Base, name, () => Tuple.Create(name, c.Db.ReadData(file.Value)));
        }

        private static object File(Ctx c)
        {
            // An unknown key, or a resolver that returns no data, both give a 404 with an empty
            // body.
            if (!c.Db.Downloads.TryGetValue(c.Args[0], out var resolve)) return new RawReply { Status = 404, Body = new byte[0] };
            var file = resolve();
            return file.Item2 == null ? new RawReply { Status = 404, Body = new byte[0] } : new RawReply { Body = file.Item2, FileName = file.Item1 };
        }

        private static object Platforms(Ctx c)
        {
            var x = c.Db.Content(c.Arg(0));
            var platform = c.Q("platform");
            // A platform mismatch gives an empty list here, not an error.
            if (!string.IsNullOrEmpty(platform) && !string.Equals(platform, x.Platform, StringComparison.OrdinalIgnoreCase)) return new object[0];
            return new[] { new { platform = x.Platform, suffix = ".rfa", versions = x.Versions.Select(v => v.ToString()).ToArray() } };
        }

        /// <summary>The parameters of one family type (family_type_name; absent: the first type), in the shape of ResponseRfaParameterGroupEntity.</summary>
        private static object FamilyGroups(Ctx c)
        {
            // Without family_type_name, the first type is used. If the component has no types,
            // typeName is null and the request fails as an unknown type.
            var x = c.Db.Content(c.Arg(0));
            var typeName = c.Q("family_type_name") ?? x.Types.Keys.FirstOrDefault();
            if (typeName == null || !x.Types.TryGetValue(typeName, out var values))
                throw new ApiError(Codes.InvalidArgument, $"component {x.Id} has no family type {typeName}");
            // A parameter is flagged as parametric when its name appears in the component's
            // Parametrics.
            var parameters = values.Select(kv => new { name = kv.Key, value = kv.Value, is_parametric = x.Parametrics.Contains(kv.Key) }).ToArray();
            return new[] { new { name = "尺寸标注", size = parameters.Length, parameterValues = parameters } };
        }

        // ---- categories, in the shape of Entities/V1/ResponseCategoryEntity (flat, with Count) ----

        /// <summary>The category asked (0: a root "all") and those below it, each counting the components that pass the filters.</summary>
        private static object CategoryList(Ctx c) => CategoryCounts(c, Filter(c, c.Db.Contents, false).ToList());

        internal static object CategoryCounts(Ctx c, List<Content> pool)
        {
            // Category 0 is not stored. It is built here as a root that stands for all categories.
            var rootId = (int)(c.L("category_id") ?? 0);
            // recursive defaults to true. When false, only the direct children of the root are
            // listed.
            var recursive = c.B("recursive") ?? true;
            var root = rootId == 0 ? new Category { Id = 0, Name = "全部分类", NameEn = "All" } : c.Db.Category(rootId);
            if (root == null) throw new ApiError(Codes.InvalidArgument, "no category " + rootId);
            var below = c.Db.Subtree(rootId == 0 ? (long?)null : rootId);
            // A top-level category has a null parent, which is read as 0 here. So with the root 0
            // and recursive false, the top-level categories are listed.
            var shown = c.Db.Categories.Where(x => below.Contains(x.Id) && x.Id != rootId
                                                    && (recursive || (x.ParentId ?? 0) == rootId)).ToList();
            // The root comes first, followed by the categories below it. The root 0 counts the
            // whole pool. Every other category counts the pool components whose category lies in
            // its own subtree, so a parent's count includes its children's.
            return new[] { root }.Concat(shown).Select(x => new
            {
                id = x.Id, name = x.Name, nameEn = x.NameEn, parentId = x.ParentId ?? (x.Id == 0 ? (int?)null : 0),
                weight = x.Weight, Count = x.Id == 0 ? pool.Count : pool.Count(p => c.Db.Subtree(x.Id).Contains(p.CategoryId))
            }).ToArray();
        }

        /// <summary>
        /// Gives the component's category ancestry, each entry with a Count of 1.
        /// </summary>
        private static object BelongTo(Ctx c) =>
            c.Db.Ancestry(c.Db.Content(c.Arg(0)).CategoryId).Select(x => new { id = x.Id, name = x.Name, nameEn = x.NameEn, parentId = x.ParentId ?? 0, weight = x.Weight, Count = 1 }).ToArray();

        // ---- categories, in the shape of Entities/ResponseCategoryEntity (a tree with children) ----

        private static object Tree(Db db, Category x, Func<Category, bool> keep) => new
        {
            id = x.Id, name = x.Name, nameEn = x.NameEn, parentId = x.ParentId ?? 0, weight = x.Weight, subjects = x.Subjects,
            children = db.Categories.Where(k => k.ParentId == x.Id && keep(k)).OrderBy(k => k.Weight).Select(k => Tree(db, k, keep)).ToArray()
        };

        private static object CategoryTree(Ctx c)
        {
            // Id 0 gives a root built here, not one read from the store. In the tree, children are
            // ordered by weight and none are dropped.
            var id = c.Arg(0);
            var x = id == 0 ? new Category { Id = 0, Name = "全部分类", NameEn = "All" } : c.Db.Category(id) ?? throw new ApiError(Codes.InvalidArgument, "no category " + id);
            return Tree(c.Db, x, k => true);
        }

        /// <summary>The top categories (with their subcategories) that hold components matching keyword and version.</summary>
        private static object Filters(Ctx c)
        {
            // hits holds the categories of the components that pass every filter except
            // category_id.
            var hits = Filter(c, c.Db.Contents, false).Select(x => x.CategoryId).ToList();
            bool Holds(Category k) => hits.Any(h => c.Db.Subtree(k.Id).Contains(h));
            // Holds keeps a category only if a hit lies somewhere in its subtree. It is applied
            // both to the top level and, through Tree, to every level below, so branches with no
            // hits are pruned.
            return c.Db.Categories.Where(k => k.ParentId == null && Holds(k)).OrderBy(k => k.Weight).Select(k => Tree(c.Db, k, Holds)).ToArray();
        }

        // ---- brands, in the shape of Entities/ResponseBrandEntity, and scenes, of Entities/V1/ResponseSceneEntity ----

        /// <summary>The brands of the components that pass the filters, with the number of components each.</summary>
        private static object Brands(Ctx c) =>
            Filter(c, c.Db.Contents).Where(x => !string.IsNullOrEmpty(x.BrandCode)).GroupBy(x => x.BrandCode).OrderBy(g => g.Key, StringComparer.Ordinal)
                .Select(g => new { code = g.Key, name = g.First().Brand, logo = (string)null, count = g.Count(), shopCode = g.First().ShopId?.ToString(), shopType = (int?)null })
                .ToArray();

        /// <summary>The scenes (shop_id: of that shop only).</summary>
        private static object Scenes(Ctx c)
        {
            // Unlike Filter, a shop_id of 0 is not a wildcard here. It matches only scenes whose
            // ShopId is 0.
            var shop = c.L("shop_id");
            return c.Db.Scenes.Where(x => !shop.HasValue || shop == x.ShopId)
                .Select(x => new { id = x.Id, index = x.Index, name = x.Name, thumbnail = x.Thumbnail }).ToArray();
        }

        // ---- favorites ----

        private static object Collect(Ctx c)
        {
            var user = c.User;
            var x = c.Db.Content(c.Arg(0));
            var list = c.Db.FavoritesOf(user.Id);
            // Collecting an item twice leaves one entry, and the reply is true either way.
            if (!list.Contains(x.Id)) list.Add(x.Id);
            return true;
        }

        private static object Uncollect(Ctx c, long[] ids)
        {
            // Replies with the number of ids actually removed. Ids that are not in the list add
            // nothing to it.
            var list = c.Db.FavoritesOf(c.User.Id);
            if (ids.Length == 0) throw new ApiError(Codes.InvalidArgument, "no component ids");
            return list.RemoveAll(ids.Contains);
        }

        private static IEnumerable<Content> Favorites(Ctx c)
        {
            // Ids whose component is no longer in Contents are dropped. Collect and the sign-in
            // merge append to the list, so reversing it puts the most recent first.
            var ids = c.Db.FavoritesOf(c.User.Id);
            return ids.Select(id => c.Db.Contents.FirstOrDefault(x => x.Id == id)).Where(x => x != null).Reverse();
        }

        /// <summary>
        /// Favorites are not sorted, so the newest-first order from Favorites carries through to
        /// paging.
        /// </summary>
        private static object FavoriteList(Ctx c) => Page(c, Filter(c, Favorites(c))).Select(x => ContentJson(c, x));

        /// <summary>
        /// Counts the categories over the user's filtered favorites instead of the whole library.
        /// </summary>
        private static object FavoriteCategories(Ctx c) => CategoryCounts(c, Filter(c, Favorites(c), false).ToList());
    }
}
