/*
 * Reachability stored as uint, with Offline as 0 and Online as 1.
 */
namespace Braletor.JalneBex.Goujianwu.Services.Common
{
    public enum ServiceStatus : uint
    {
        Offline,
        Online
    }
}
