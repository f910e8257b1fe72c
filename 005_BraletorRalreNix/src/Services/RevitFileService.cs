/*
 * Reads a thumbnail or a version number from a Revit file on disk through the RevitFile reader,
 * and wraps each result in a ResultWrapper whose success flag says whether a value was found. Any
 * exception becomes a failed result with an empty message instead of propagating. The async
 * variants run the same synchronous methods on the thread pool via Task.Run.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Kennan.Revit.File;

namespace Braletor.RalreNix.Services
{
    internal class RevitFileService : LogObject, IRevitFileService
    {
        public ResultWrapper<ImageSource> ExtractThumbnail(string filePath)
        {
            try
            {
                var revitFile = new RevitFile(filePath);
                var image = revitFile.Thumbnail;
                // Success follows image != null, and the converted image source is returned as the
                // value.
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
                var revitFile = new RevitFile(filePath);
                // The file's version value is cast to int. For example, a file reporting 2019
                // gives a successful result carrying 2019.
                var version = (int) revitFile.BasicFileInfo.Version;
                // -1 counts as no version, so such a file gives a failed result that still carries
                // -1, the same value the catch returns.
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
