/*
 * Uploads a file given by path and returns a nullable long.
 */
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IStoreService
    {
        Task<long?> UploadFile(string filePath);
    }
}
