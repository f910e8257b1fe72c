#region using

using Braletor.Goujianwu.Tools.Basic;
#endregion

namespace Braletor.Goujianwu.Core.Entities.Domain
{
    public class ListContentCriteriaEntity
    {
        #region Property

        public string BrandCode { get; set; }

        public EntityId CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the boolean value that from ribbon of Revit client
        /// </summary>
        /// <value>The boolean value that from ribbon of Revit client</value>
        public bool FromRibbon { get; set; }

        /// <summary>
        /// No defaults are set here. Page and PageCapacity start at 0, and the nullable and
        /// reference filters start at null.
        /// </summary>
        public bool? IsParametric { get; set; }

        public string Keyword { get; set; }

        public int Page { get; set; }

        public int PageCapacity { get; set; }

        public EntityId ParentId { get; set; }

        public string Platform { get; set; }

        public EntityId SceneId { get; set; }

        public EntityId ShopId { get; set; }

        public SortType? Sort { get; set; }

        /// <summary>
        /// Server field and direction to sort by (see AdvancedView.SortField and SortOrder), for the
        /// lists that take them instead of Sort.
        /// </summary>
        public string SortField { get; set; }

        public string SortOrder { get; set; }

        /// <summary>
        /// Review status of enterprise resources to list; null lists every status.
        /// </summary>
        public string Status { get; set; }

        public string Subject { get; set; }

        /// <summary>
        /// Lists only what this user uploaded; null lists every uploader's contents.
        /// </summary>
        public EntityId UploadUserId { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// 触发Region
        /// </summary>
        public string TriggerRegion { get; set; }

        #endregion
    }
}
