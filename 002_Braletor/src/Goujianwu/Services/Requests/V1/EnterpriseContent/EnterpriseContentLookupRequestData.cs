namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Content;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Enterprise Space Content LookUp Request Data.
    /// </summary>
    [RequestData("/entr/v1/components/{0}", RequestMethod.HttpGet)]
    internal class EnterpriseContentLookupRequestData : ContentLookUpRequestData
    {
    }
}
