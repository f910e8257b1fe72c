/*
 * Describes an authorized POST to the private downgrades path, sending a downgrade creation entity
 * as the request body.
 */
namespace Braletor.Goujianwu.Services.Requests.Downgrade
{
    #region

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Entities;
    using global::Braletor.Goujianwu.Services.Requests.Authorization;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    /// <summary>
    ///     The Downgrade Creation Request Data
    /// </summary>
    [RequestData("/private/downgrades", RequestMethod.HttpPost)]
    internal class DowngradeCreationRequestData : AuthorizationRequestData
    {
        /// <summary>
        /// Settable after construction; it stays null until the caller assigns it before sending.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public RequestDowngradeCreationEntity Creation { get; set; }
    }
}
