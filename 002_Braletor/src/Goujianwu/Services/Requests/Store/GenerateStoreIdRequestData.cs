/*
 * Describes an authorized POST to the stores path; the store id generation entity assigned to it
 * becomes the request body.
 */
namespace Braletor.Goujianwu.Services.Requests.Store
{
    #region

    using System.Diagnostics.CodeAnalysis;

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Entities;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Store Id Generation Request Data
    /// </summary>
    [RequestData("/stores", RequestMethod.HttpPost)]
    [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
    internal class GenerateStoreIdRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public RequestGenerateStoreIdEntity RequestGenerateStoreIdInfo { get; set; }
    }
}
