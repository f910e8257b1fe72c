namespace Braletor.Goujianwu.Services.Requests.V1.Brand
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Parameter Brand Collection Request Data
    /// </summary>
    [RequestData(
        "/v1/shop_components/brand/agg",
        RequestMethod.HttpGet)]
    internal class BrandCollectionRequestData : BaseBusinessRequestData
    {
        /// <summary>
        /// Only the data-house flag gets a default; every filter stays null so brands are
        /// aggregated without narrowing unless a caller sets one.
        /// </summary>
        public BrandCollectionRequestData()
        {
            // Assigned once at construction; a caller can still overwrite it before sending.
            DataHouse = ResourceDataBase.Yes;
        }

        /// <summary>
        ///     分类ID
        /// </summary>
        [RequestDataProperty(Alias = "category_id")]
        public int? CategoryId { get; set; }

        /// <summary>
        ///     参数构件专用
        /// </summary>
        [RequestDataProperty(Alias = "parametric")]
        public bool? IsParametric { get; set; }

        /// <summary>
        ///     LOD专用
        /// </summary>
        [RequestDataProperty(Alias = "lod")]
        public int? Lod { get; set; }

        /// <summary>
        ///     是否国标
        /// </summary>
        [RequestDataProperty(Alias = "isGb")]
        public bool? IsGb { get; set; }

        /// <summary>
        ///     搜素关键字
        /// </summary>
        [RequestDataProperty(Alias = "keyword")]
        public string Keyword { get; set; }

        /// <summary>
        ///     文件格式，支持 rfa revit rvt
        /// </summary>
        [RequestDataProperty(Alias = "platform")]
        public string Platform { get; set; }

        /// <summary>
        ///     文件版本
        /// </summary>
        [RequestDataProperty(Alias = "version")]
        public string Version { get; set; }

        /// <summary>
        ///     soft 使用的软件 * diycenter 自定义中心 sketchup-component 草图大师构件 sketchup-componentgroup 草图大师构件组
        ///     building-group 建筑群组 unknow 不知道来的 stamps 图签 decals
        ///     贴图 agxaddin Autodesk插件 sketchupwnd 草图大师插件
        /// </summary>
        [RequestDataProperty(Alias = "subject")]
        public string Subject { get; set; }
    }
}
