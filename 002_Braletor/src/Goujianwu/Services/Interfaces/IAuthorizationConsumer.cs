/*
 * Contract with one void, parameterless method, so callers get no result or completion signal
 * back.
 */
namespace Braletor.Goujianwu.Services.Interfaces
{
    public interface IAuthorizationConsumer
    {
        void AuthorizationConsumed();
    }
}
