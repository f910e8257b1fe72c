namespace Braletor.Goujianwu.Services.Requests.CollectedContent
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Content;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The CollectContentFromPublic Request Data
    /// </summary>
    [RequestData("/favourite/component/{0}", RequestMethod.HttpPost)]
    internal class CollectContentFromPublicRequestData : ContentRequestData
    {
    }
}
