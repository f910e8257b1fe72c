/*
 * GET request listing an rfa's family types, using only the inherited rfa id.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Rfa
{
    [RequestData("/rfas/{0}/family_types", "GET")]
    internal class RfaFamilyTypesRequestData : RfaRequestData
    {
    }
}
