/*
 * Declares a single parameterless Init method for services to implement.
 */
namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IService
    {
        void Init();
    }
}
