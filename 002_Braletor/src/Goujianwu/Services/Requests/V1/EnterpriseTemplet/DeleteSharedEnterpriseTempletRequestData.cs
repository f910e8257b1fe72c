/*
 * Describes a DELETE request to /entr/v1/templates/{0}; it declares no members of its own, so its
 * values come from ContentRequestData.
 */
using Braletor.Goujianwu.Services.Requests.Content;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests.V1.EnterpriseTemplet
{
    [RequestData("/entr/v1/templates/{0}", RequestMethod.Delete, false)]
    internal class DeleteSharedEnterpriseTempletRequestData : ContentRequestData
    {
        #region Constructors
        #endregion

        #region Properties
        #endregion
    }
}
