/*
 * A REST client bound to the service host in Constants.ServiceHost, with no members of its own.
 */
using Braletor.Goujianwu.Services.Common;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Services
{
    internal class BusinessRestService : RestClient
    {
        public BusinessRestService() : base(Constants.ServiceHost)
        {
        }
    }
}
