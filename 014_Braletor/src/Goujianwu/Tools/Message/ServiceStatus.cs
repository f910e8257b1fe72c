/*
 * Enumerates a service's status; Unknow is -1, outside Offline and Online.
 */
namespace Braletor.Goujianwu.Tools.Message
{
    public enum ServiceStatus
    {
        Offline = 0,
        Online = 1,
        Unknow = -1
    }
}
