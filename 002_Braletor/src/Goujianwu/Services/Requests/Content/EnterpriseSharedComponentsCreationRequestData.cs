namespace Braletor.Goujianwu.Services.Requests.Content
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Entities;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Enterprise Shared Component Creation Request Data
    /// </summary>
    [RequestData("/entr/v1/components", RequestMethod.HttpPost)]
    internal sealed class EnterpriseSharedComponentsCreationRequestData : ContentRequestData
    {
        /// <summary>
        ///     上传action 0:新共享,1: 新增删除,2:删除旧共享,3:覆盖
        /// </summary>
        [RequestDataProperty(Alias = "action")]
        public int Action { get; set; }

        /// <summary>
        ///     企业共享构件创建的详细描述
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public RequestSharedResourceCreationEntity Creation { get; set; }
    }
}
