/*
 * Declares a contract for sending a RequestData without returning any result.
 */
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Interfaces
{
    public interface IDataAccess
    {
        void Send(RequestData request);
    }
}
