/*
 * Reads a thumbnail or a version number from a Revit file by opening its storage with
 * RevitFileStorageReader, and wraps each result in a ResultWrapper whose success flag says whether
 * a value was found. Any exception becomes a failed result instead of propagating. The async
 * variants only run the synchronous methods on the thread pool.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Revit.RevitFileSSViewer;

namespace Braletor.RalreNix.Services
{
    public class RevitFileStorageService : IRevitFileStorageService
    {
        public ResultWrapper<ImageSource> ExtractThumbnail(string filePath)
        {
            try
            {
                var revitFileStorage = new RevitFileStorageReader(filePath);
                var image = revitFileStorage.Thumbnail;
                // Success follows image != null, and the returned value is the converted image
                // source.
                return ResultWrapper<ImageSource>.CreateByBoolean(image != null, image.AsImageSource(96, 96), "");
            }
            catch (Exception)
            {
                return ResultWrapper<ImageSource>.CreateByBoolean(false, null, "");
            }
        }

        public Task<ResultWrapper<ImageSource>> ExtractThumbnailAsync(string filePath)
        {
            return Task.Run(() => { return ExtractThumbnail(filePath); });
        }

        public ResultWrapper<int> ExtractVersion(string filePath)
        {
            try
            {
                var revitFileStorage = new RevitFileStorageReader(filePath);
                var version = (int) revitFileStorage.BasicFileInfo.Version;
                // A version of -1 is reported as failure while still carrying -1. Exceptions give
                // the same pair through the catch below.
                return ResultWrapper<int>.CreateByBoolean(version != -1, version, "");
            }
            catch (Exception)
            {
                return ResultWrapper<int>.CreateByBoolean(false, -1, "");
            }
        }

        public Task<ResultWrapper<int>> ExtractVersionAsync(string filePath)
        {
            return Task.Run(() => { return ExtractVersion(filePath); });
        }
    }
}
