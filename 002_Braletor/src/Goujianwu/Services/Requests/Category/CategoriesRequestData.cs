/*
 * Defines the shared shape of the category tree requests. The private and public variants differ
 * only in route, and each fills its {0} route slot from CategoryId and adds recursive and version
 * parameters.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Category
{
    internal abstract class CategoryRequestData : Authorization.AuthorizationRequestData
    {
        /// <summary>
        /// The property is virtual so a subclass can attach a different mapping. Index 0 pairs with
        /// the {0} placeholder in both routes.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0)]
        public virtual int? CategoryId { get; set; }

        [RequestDataProperty(Alias = "recursive")]
        public bool Recursive { get; set; }

        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }
    }

    [RequestData("/private/categories/{0}", "GET", false, "")]
    internal sealed class PrivateCategoryTreeRequestData : CategoryRequestData
    {
    }

    [RequestData("/public/categories/{0}", "GET", false, "")]
    internal sealed class PublicCategoryTreeRequestData : CategoryRequestData
    {
    }
}
