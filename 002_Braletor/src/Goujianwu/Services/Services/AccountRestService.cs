/*
 * A REST client bound to the account host in Constants.AccountHost, with no members of its own.
 */
using Braletor.Goujianwu.Services.Common;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Services
{
    internal class AccountRestService : RestClient
    {
        public AccountRestService() : base(Constants.AccountHost)
        {
        }
    }
}
