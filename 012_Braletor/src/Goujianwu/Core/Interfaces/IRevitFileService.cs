/*
 * Declares reading a thumbnail image and an integer version from a file path. Each read comes in a
 * blocking form and a Task-returning form, with outcomes wrapped in ResultWrapper.
 */
using Braletor.Goujianwu.Tools.Basic;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Braletor.Goujianwu.Core.Interfaces
{
    public interface IRevitFileService
    {
        ResultWrapper<ImageSource> ExtractThumbnail(string filePath);

        Task<ResultWrapper<ImageSource>> ExtractThumbnailAsync(string filePath);

        ResultWrapper<int> ExtractVersion(string filePath);

        Task<ResultWrapper<int>> ExtractVersionAsync(string filePath);
    }
}
