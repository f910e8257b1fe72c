/*
 * Base for rfa requests. RfaId is marked as URL index 0, matching the {0} slot in each subclass
 * path.
 */
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Rfa
{
    internal abstract class RfaRequestData : AuthorizationRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Url, Index = 0)]
        public long? RfaId { get; set; }
    }
}
