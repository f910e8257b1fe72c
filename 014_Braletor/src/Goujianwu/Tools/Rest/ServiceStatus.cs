/*
 * Whether a REST service is reachable, stored as an unsigned integer.
 */
namespace Braletor.Goujianwu.Tools.Rest
{
    public enum ServiceStatus : uint
    {
        Offline = 0,
        Online = 1
    }
}
