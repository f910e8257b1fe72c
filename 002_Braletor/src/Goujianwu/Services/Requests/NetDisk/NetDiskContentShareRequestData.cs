/*
 * Describes a POST to the private share path on the batch content base, sending a list of content
 * ids as the body.
 */
namespace Braletor.Goujianwu.Services.Requests.NetDisk
{
    #region

    using System.Collections.Generic;

    using global::Braletor.Goujianwu.Core.Resource.v1;
    using global::Braletor.Goujianwu.Services.Requests.Content;
    using global::Braletor.Goujianwu.Tools.Rest;

    #endregion

    [RequestData("/private/share", RequestMethod.HttpPost)]
    internal class NetDiskContentShareRequestData : ContentBatchRequestData
    {
        /// <summary>
        /// The elements are nullable longs, so the list can hold a null id.
        /// </summary>
        [RequestDataProperty(RequestDataType = RequestDataType.Body)]
        public List<long?> ContentIds { get; set; }
    }
}
