/*
 * Declares the same four members as IRevitFileService: a thumbnail and an integer version read
 * from a file path, either synchronously or as a Task. Each result is wrapped in ResultWrapper.
 */
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRevitFileStorageService
    {
        ResultWrapper<ImageSource> ExtractThumbnail(string filePath);

        Task<ResultWrapper<ImageSource>> ExtractThumbnailAsync(string filePath);

        ResultWrapper<int> ExtractVersion(string filePath);

        Task<ResultWrapper<int>> ExtractVersionAsync(string filePath);
    }
}
