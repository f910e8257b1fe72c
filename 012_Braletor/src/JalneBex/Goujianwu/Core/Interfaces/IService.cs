/*
 * Base contract; every service reports its name through GetServiceName.
 */
namespace Braletor.JalneBex.Goujianwu.Core.Interfaces
{
    public interface IService
    {
        string GetServiceName();
    }
}
