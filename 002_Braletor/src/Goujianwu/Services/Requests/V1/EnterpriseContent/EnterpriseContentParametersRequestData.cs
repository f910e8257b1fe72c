namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Content Specification Request Data
    /// </summary>
    [RequestData("/entr/v1/components/{0}/family_groups", RequestMethod.HttpGet)]
    internal class EnterpriseContentParametersRequestData : BaseBusinessRequestData
    {
        /// <summary>
        ///     内容id
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Path, Index = 0)]
        public virtual long? ContentId { get; set; }

        /// <summary>
        ///     族类型名称
        /// </summary>
        [RequestDataProperty(Alias = "family_type_name")]
        public string SpecificationType { get; set; }
    }
}
