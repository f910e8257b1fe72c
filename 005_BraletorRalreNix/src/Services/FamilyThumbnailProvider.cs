/*
 * Supplies thumbnails for a Revit family by trying its family symbols one at a time with the
 * element-type thumbnail provider, taking the first image or non-blank URI it returns. Symbol
 * enumeration and the type-provider calls run inside DispatcherService.DispatcherInvoke. The async
 * has-checks fetch the image or URI and test what comes back. Exceptions are passed to Error and
 * give false or null.
 */
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;

namespace Braletor.RalreNix.Services
{
    internal class FamilyThumbnailProvider : LogObject, IImageSourceProvider<Family>
    {
        private IDispatcherService _dispatcherService;
        private IImageSourceProvider<ElementType> _typeThumbnailProvider;
        private IDispatcherService DispatcherService => _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>());

        private IImageSourceProvider<ElementType> TypeThumbnailProvider => _typeThumbnailProvider ?? (_typeThumbnailProvider = Container.GetService<IImageSourceProvider<ElementType>>());

        public bool HasThumbnail(Family parameter, Size size, string name = null)
        {
            try
            {
                // True as soon as one symbol has a thumbnail for this size and name; Any stops at
                // the first match, and a family without symbols gives false.
                return DispatcherService.DispatcherInvoke(() => parameter.GetFamilySymbols().Any(symbol => TypeThumbnailProvider.HasThumbnail(symbol, size, name)));
            }
            catch (Exception ex)
            {
                Error(ex);
                return false;
            }
        }

        public async Task<bool> HasThumbnailAsync(Family parameter, Size size, string name = null)
        {
            // Unlike HasThumbnail, this fetches the full image and tests it for null.
            return (await ProvideImageSourceAsync(parameter, size, name)) != null;
        }

        public async Task<bool> HasThumbnailUriAsync(Family parameter, Size size, string name = null)
        {
            return !string.IsNullOrWhiteSpace(await ProvideImageUriAsync(parameter, size, name));
        }

        public ImageSource ProvideImageSource(Family parameter, Size size, string name = null)
        {
            try
            {
                // Select is lazy, so FirstOrDefault asks for images only until the first non-null
                // one arrives; null is returned when no symbol yields an image.
                return DispatcherService.DispatcherInvoke(() => parameter.GetFamilySymbols().Select(symbol => TypeThumbnailProvider.ProvideImageSource(symbol, size, name))
                    .FirstOrDefault(image => image != null));
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        public Task<ImageSource> ProvideImageSourceAsync(Family parameter, Size size, string name = null)
        {
            try
            {
                // Symbols are awaited one after another, not in parallel. An exception thrown
                // after the lambda's first await is captured in the lambda's task instead of
                // reaching this catch.
                return DispatcherService.DispatcherInvoke(async () =>
                {
                    foreach (FamilySymbol symbol in parameter.GetFamilySymbols())
                        if (await TypeThumbnailProvider.ProvideImageSourceAsync(symbol, size, name) is ImageSource image)
                            return image;
                    return null;
                });
            }
            catch (Exception ex)
            {
                Error(ex);
                return Task.FromResult<ImageSource>(null);
            }
        }

        public Task<string> ProvideImageUriAsync(Family parameter, Size size, string name = null)
        {
            try
            {
                // Blank or whitespace URIs are skipped and the next symbol is tried; null is
                // returned when no symbol gives a usable URI.
                return DispatcherService.DispatcherInvoke(async () =>
                {
                    foreach (FamilySymbol symbol in parameter.GetFamilySymbols())
                    {
                        string uri = await TypeThumbnailProvider.ProvideImageUriAsync(symbol, size, name);
                        if (!string.IsNullOrWhiteSpace(uri))
                            return uri;
                    }
                    return null;
                });
            }
            catch (Exception ex)
            {
                Error(ex);
                return Task.FromResult<string>(null);
            }
        }
    }
}
