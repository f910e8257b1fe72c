namespace Braletor.Goujianwu.Services.Requests.CollectedContent
{
    #region

    using System.Collections.Generic;

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Content;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The removing content from collected query Request
    /// </summary>
    [RequestData("/favourite/component", RequestMethod.HttpDelete)]
    internal class BatchRemoveContentFromCollectedRequestData : ContentRequestData
    {
        /// <summary>
        ///     The ids
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public List<string> Ids { get; set; }
    }

    /// <summary>
    ///     The RemoveSingleContentFromCollected Request Data
    /// </summary>
    [RequestData("/favourite/component/{0}", RequestMethod.HttpDelete)]
    internal class RemoveSingleContentFromCollectedRequestData : ContentRequestData
    {
    }
}
