namespace Braletor.Goujianwu.Core.Constants
{
    /// <summary>
    /// 标记符号
    /// </summary>
    public class Symbols
    {
        /// <summary>
        /// 品牌请求码标记符号
        /// </summary>
        public const string BrandCodeSymbol = "brand_code";

        /// <summary>
        /// 分类标记符号
        /// </summary>
        public const string CategoryIdSymbol = "category_id";

        /// <summary>
        /// 模板分类标记符号
        /// </summary>
        public const string TemplateCategoryIdSymbol = "template_category_id";

        /// <summary>
        /// 是否带入菜单栏
        /// </summary>
        public const string FromRibbonSymbol = "from_ribbon";

        /// <summary>
        /// 参数化标记符号
        /// </summary>
        public const string IsParametricSymbol = "is_parametric";

        /// <summary>
        /// Lod标记符号
        /// </summary>
        public const string LodSymbol = "lod";

        /// <summary>
        /// 是否国标标记符号
        /// </summary>
        public const string IsGbSymbol = "isGb";

		/// <summary>
		/// 是否品牌标记符号
		/// </summary>
		public const string IsBrandSymbol = "isBrand";

		/// <summary>
		/// 关键词标记符号
		/// </summary>
		public const string KeywordSymbol = "keyword";

        /// <summary>
        /// 页面索引标记符号
        /// </summary>
        public const string PageSymbol = "page";

        /// <summary>
        /// 页面大小（容量）标记符号
        /// </summary>
        public const string PageCapacitySymbol = "page_size";

        /// <summary>
        /// 父级Id标记符号
        /// </summary>
        public const string ParentIdSymbol = "parent_id";

        /// <summary>
        /// 平台标记符号
        /// </summary>
        public const string PlatformSymbol = "platform";

        /// <summary>
        /// 场景Id标记符号
        /// </summary>
        public const string SceneIdSymbol = "scene_id";

        /// <summary>
        /// ShopId标记符号
        /// </summary>
        public const string ShopIdSymbol = "shop_id";

        /// <summary>
        /// 排序标记符号
        /// </summary>
        public const string SortSymbol = "sort";

        /// <summary>
        /// 专业标记符号
        /// </summary>
        public const string SubjectSymbol = "subject";

        /// <summary>
        /// 版本标记符号
        /// </summary>
        public const string VersionSymbol = "version";

        /// <summary>
        /// Query key for the status filter.
        /// </summary>
        public const string StatusSymbol = "status";

        /// <summary>
        /// 升序还是降序
        /// </summary>
        public const string OrderTypeSymbol = "order_type";

        /// <summary>
        /// 排序依据字段
        /// </summary>
        public const string SortFieldSymbol = "sort_field";

		/// <summary>
		/// 文件类型
		/// </summary>
		public const string FileTypeSymbol = "file_type";

		/// <summary>
		/// 上传人ID
		/// </summary>
		public const string UploadUserIdSymbol = "upload_user_id";
	}
}
