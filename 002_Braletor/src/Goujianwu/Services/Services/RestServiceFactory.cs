/*
 * Holds one REST service per key, registers a business and an account service at construction, and
 * hands them out by key.
 */
using System.Collections.Concurrent;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Services
{
    internal class RestServiceFactory : LogObject, IRestServiceFactory
    {
        private ConcurrentDictionary<string, IRestService> Services { get; }

        public RestServiceFactory()
        {
            Services = new ConcurrentDictionary<string, IRestService>();
            // "business" is the same string that PublicSubjectService and SceneService pass to
            // their base constructor.
            AddService("business", new BusinessRestService());
            AddService("account", new AccountRestService());
        }

        public IRestService GetService(string type)
        {
            // An unknown key yields null instead of throwing.
            if (Services.TryGetValue(type, out var value))
            {
                return value;
            }
            return null;
        }

        private void AddService(string type, IRestService service)
        {
            // Registering a key again replaces the earlier service under it.
            Services.AddOrUpdate(type, t => service, (t, s) => service);
        }
    }
}
