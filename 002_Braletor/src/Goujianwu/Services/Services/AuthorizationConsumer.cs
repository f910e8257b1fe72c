/*
 * Forwards each AuthorizationConsumed call to the injected IAuthorizationService by awaiting its
 * TokenAuthorized method.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.IoC.Attributes;
using Braletor.Goujianwu.Tools.Logger;


namespace Braletor.Goujianwu.Services.Services
{
    class AuthorizationConsumer : LogObject, IAuthorizationConsumer
    {
        [Inject]
        IAuthorizationService AuthorizationService { get; set; }
        /// <summary>
        /// Because this is async void, the caller resumes at the first await and cannot observe
        /// completion or catch exceptions from TokenAuthorized.
        /// </summary>
        public async void AuthorizationConsumed()
        {
            await AuthorizationService.TokenAuthorized();
        }

    }
}
