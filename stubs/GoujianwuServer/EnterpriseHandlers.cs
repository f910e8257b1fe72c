// GoujianwuServer (stand-in for the content server, see README.md): the enterprise space (Data/enterprise.json).
// A member's space info, the space's categories with their counts, its library of released components and
// templates, and what was shared to it (every status), all computed from the data; only members are served.
// Shares of a member's private uploads join what was shared, to be released.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GoujianwuServer
{
    internal class Enterprise
    {
        public long Id;
        public string Name, CellPhone, LogoUrl, ExpDate;
        public List<Member> Members = new List<Member>();
        public List<EnterpriseCategory> Categories = new List<EnterpriseCategory>();
        public List<EnterpriseItem> Components = new List<EnterpriseItem>();
        public List<EnterpriseItem> Templates = new List<EnterpriseItem>();

        internal class Member
        {
            public long UserId;
            public int AccountType; // Core.Entities.Domain.AccountType: 1 main, 2 sub account
        }
    }

    internal class EnterpriseCategory
    {
        public int Id;
        public int? ParentId;
        public string Name, Type; // component or template
        public double Weight;
    }

    /// <summary>A component or template shared to the space.</summary>
    internal class EnterpriseItem
    {
        public long Id, UploaderId;
        public int CategoryId;
        public string Name, Status, Thumbnail, Created;
        public int[] Versions = new int[0];
        public bool Parametric;
    }

    internal static class EnterpriseHandlers
    {
        internal static void Register(Router r)
        {
            r.Add("GET", "/entr/v1/info", Info);                                                    // EnterpriseSpaceInfoRequestData
            r.Add("GET", "/entr/v1/categories", c => Categories(c, c.Q("category_type"), true));  // EnterpriseCategoryCollectionRequestData
            r.Add("GET", "/entr/v1/categories/components", c => Categories(c, "component", false)); // SharedComponentCategoryCollectionRequestData
            r.Add("GET", "/entr/v1/categories/templates", c => Categories(c, "template", false));   // SharedTempletCategoryCollectionRequestData
            r.Add("GET", "/entr/v1/components/contribution", c => List(c, Space(c).Components, false, "category_id"));  // SharedEnterpriseComponentCollectionRequestData
            r.Add("GET", "/entr/v1/templates/contribution", c => List(c, Space(c).Templates, false, "template_category_id")); // SharedEnterpriseTempletCollectionRequestData
            r.Add("GET", "/entr/v1/components", c => List(c, Space(c).Components, true, "category_id"));   // EnterpriseContentCollectionRequestData
            r.Add("GET", "/entr/v1/templates", c => List(c, Space(c).Templates, true, "template_category_id")); // EnterpriseTempletCollectionRequestData
            r.Add("POST", "/entr/v1/components", c => Json(Share(c, Space(c).Components, "component")));  // EnterpriseSharedComponentsCreationRequestData
            r.Add("POST", "/entr/v1/templates", c => Json(Share(c, Space(c).Templates, "template")));      // EnterpriseSharedTempletsCreationRequestData
        }

        /// <summary>The status names the client filters by, as numbers of its ResponseProcessStatus.</summary>
        private static readonly Dictionary<string, int> Statuses = new Dictionary<string, int>
        {
            ["TOBE_RELEASED"] = 0, ["PROCESSING"] = 1, ["RELEASED"] = 99, ["PROCESSED_FAILED"] = -1
        };

        internal static Enterprise.Member MemberOf(Db db, long userId) => db.Enterprise.Members.FirstOrDefault(m => m.UserId == userId);

        /// <summary>The space of the signed-in user; a user of no space is refused.</summary>
        private static Enterprise Space(Ctx c) =>
            MemberOf(c.Db, c.User.Id) != null ? c.Db.Enterprise : throw new ApiError(Codes.InvalidArgument, "not a member of an enterprise space");

        /// <summary>EnterpriseSpaceInfoEntity of the signed-in user; no data for a user of no space.</summary>
        private static object Info(Ctx c)
        {
            var user = c.User;
            var member = MemberOf(c.Db, user.Id);
            if (member == null) return null;
            var e = c.Db.Enterprise;
            return new
            {
                accountType = member.AccountType, cellPhone = e.CellPhone, enterpriseName = e.Name, enterpriseSpaceId = e.Id,
                expDate = e.ExpDate, logoUrl = e.LogoUrl, userId = user.Id, userName = user.Name
            };
        }

        /// <summary>keyword, upload_user_id, version, is_parametric; status (all statuses: released only when absent).</summary>
        private static IEnumerable<EnterpriseItem> Filter(Ctx c, IEnumerable<EnterpriseItem> all, bool library)
        {
            var keyword = c.Q("keyword")?.Trim();
            var uploader = c.L("upload_user_id");
            var version = c.L("version");
            var parametric = c.B("is_parametric");
            var status = c.Q("status");
            return all.Where(x =>
                (library ? x.Status == "RELEASED" : string.IsNullOrEmpty(status) || x.Status == status)
                && (string.IsNullOrEmpty(keyword) || x.Name.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                && (!uploader.HasValue || uploader == x.UploaderId)
                && (!version.HasValue || x.Versions.Any(v => v <= version))
                && (!parametric.HasValue || parametric == x.Parametric));
        }

        /// <summary>
        /// The root (id 0, no parent) and the space's categories of the type (any type when none is given), each
        /// counting the items under it that pass the filters.
        /// </summary>
        private static object Categories(Ctx c, string type, bool library)
        {
            var e = Space(c);
            var shown = e.Categories.Where(k => string.IsNullOrEmpty(type) || string.Equals(k.Type, type, StringComparison.OrdinalIgnoreCase)).ToList();
            var items = Filter(c, e.Components.Where(x => shown.Any(k => k.Type == "component" && k.Id == x.CategoryId))
                .Concat(e.Templates.Where(x => shown.Any(k => k.Type == "template" && k.Id == x.CategoryId))), library).ToList();
            int Count(int id) => items.Count(x => Below(e, id).Contains(x.CategoryId));
            return new[] { new { id = 0, name = "全部", parentId = (int?)null, weight = 0d, Count = items.Count } }
                .Concat(shown.Select(k => new { id = k.Id, name = k.Name, parentId = (int?)(k.ParentId ?? 0), weight = k.Weight, Count = Count(k.Id) }))
                .ToArray();
        }

        private static HashSet<int> Below(Enterprise e, int id)
        {
            var set = new HashSet<int> { id };
            for (var grew = true; grew;)
                grew = e.Categories.Where(k => k.ParentId.HasValue && set.Contains(k.ParentId.Value)).Select(k => set.Add(k.Id)).ToList().Any(x => x);
            return set;
        }

        /// <summary>
        /// A page of the items that pass the filters and lie under the category (0 or absent: all); sort_field
        /// CREATE_TIME (or absent) by creation, else by name; order_type ASC or DESC (default).
        /// </summary>
        private static object List(Ctx c, List<EnterpriseItem> all, bool library, string categoryParameter)
        {
            var e = Space(c);
            var category = (int)(c.L(categoryParameter) ?? 0);
            var list = Filter(c, all, library).Where(x => category == 0 || Below(e, category).Contains(x.CategoryId));
            var field = c.Q("sort_field");
            Func<EnterpriseItem, string> key = string.IsNullOrEmpty(field) || field.IndexOf("create", StringComparison.OrdinalIgnoreCase) >= 0
                ? x => x.Created : (Func<EnterpriseItem, string>)(x => x.Name);
            list = string.Equals(c.Q("order_type"), "ASC", StringComparison.OrdinalIgnoreCase)
                ? list.OrderBy(key, StringComparer.Ordinal) : list.OrderByDescending(key, StringComparer.Ordinal);
            return ContentHandlers.Page(c, list).Select(Json);
        }

        private static object Json(EnterpriseItem x) => new
        {
            id = x.Id, name = x.Name, categoryId = x.CategoryId, parametricSize = x.Parametric ? 1 : 0, platforms = new[] { "revit" },
            platformVersions = x.Versions.Select(v => new { platform = "revit", version = v }), rfaId = x.Id,
            status = Statuses.TryGetValue(x.Status ?? "", out var s) ? s : 0, thumbnail = x.Thumbnail, type = 0
        };

        /// <summary>
        /// Action 0 (a new share) of {contentId, categoryId}: the signed-in member's private upload joins the
        /// space's items in the category of the type, by that member, to be released (status 0).
        /// </summary>
        private static EnterpriseItem Share(Ctx c, List<EnterpriseItem> items, string type)
        {
            var user = c.User;
            if ((c.L("action") ?? 0) != 0) throw new ApiError(Codes.InvalidArgument, "only a new share (action 0) is taken");
            var upload = c.Db.Private.FirstOrDefault(x => x.OwnerId == user.Id && x.Id == c.L("contentId") && x.Type != 1)
                         ?? throw new ApiError(Codes.InvalidArgument, "no private upload " + c.L("contentId"));
            var category = Space(c).Categories.FirstOrDefault(k => k.Id == c.L("categoryId") && k.Type == type)
                           ?? throw new ApiError(Codes.InvalidArgument, "no " + type + " category " + c.L("categoryId"));
            var item = new EnterpriseItem
            {
                Id = c.Db.NextId(), Name = System.IO.Path.GetFileNameWithoutExtension(upload.Name), CategoryId = category.Id,
                UploaderId = user.Id, Status = "TOBE_RELEASED", Created = DateTime.Now.ToString("yyyy-MM-dd")
            };
            items.Add(item);
            return item;
        }
    }
}
