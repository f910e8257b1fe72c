/*
 * GET request for an rfa's family groups. The id fills the path slot and the family type name is
 * sent as a query parameter.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.Rfa
{
    [RequestData("/rfas/{0}/family_groups", "GET")]
    internal sealed class RfaFamilyParametersRequestData : RfaRequestData
    {
        [RequestDataProperty(RequestDataType = RequestDataType.Query, Alias = "family_type_name")]
        public string FamilyTypeName { get; set; }
    }
}
