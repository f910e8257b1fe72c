/*
 * Returns a REST service chosen by a type string.
 */
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Interfaces
{
    interface IRestServiceFactory
    {
        IRestService GetService(string type);
    }
}
