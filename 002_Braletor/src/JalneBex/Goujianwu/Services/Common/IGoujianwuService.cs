/*
 * Contract for sending a request and getting its typed result.
 */
using Braletor.JalneBex.Goujianwu.Services.Request.Common;

namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    internal interface IGoujianwuService
    {
        T Invoke<T>(RequestData data);
    }
}
