/*
 * Supplies Revit element type preview images to a WPF image interface. ProvideImageSource does the
 * real work on the dispatcher thread, turning Revit's preview bitmap into an ImageSource. The
 * async members only wrap that synchronous result in completed tasks. HasThumbnail instead probes
 * the preview on the calling thread, and no image URI is ever produced.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;
using Size = System.Windows.Size;

namespace Braletor.RalreNix.Services
{
    internal class ElementTypeThumbnailProvider : LogObject, IImageSourceProvider<ElementType>
    {
        private IDispatcherService _dispatcherService;

        /// <summary>
        /// Resolved from the container on first use and cached, so later calls reuse the same
        /// instance.
        /// </summary>
        private IDispatcherService DispatcherService =>
            _dispatcherService ?? (_dispatcherService = Container.GetService<IDispatcherService>());

        public bool HasThumbnail(ElementType parameter, Size size, string name = null)
        {
            try
            {
                // The WPF size is truncated to whole pixels, so 31.9 by 31.9 asks Revit for a 31
                // by 31 image; an exception is logged and reported as no thumbnail.
                return parameter.GetPreviewImage(new System.Drawing.Size((int)size.Width, (int)size.Height)) != null;
            }
            catch (Exception ex)
            {
                Error(ex);
                return false;
            }
        }

        public async Task<bool> HasThumbnailAsync(ElementType parameter, Size size, string name = null)
        {
            return (await ProvideImageSourceAsync(parameter, size, name)) != null;
        }

        public async Task<bool> HasThumbnailUriAsync(ElementType parameter, Size size, string name = null)
        {
            return !string.IsNullOrWhiteSpace(await ProvideImageUriAsync(parameter, size, name));
        }

        public ImageSource ProvideImageSource(ElementType parameter, Size size, string name = null)
        {
            try
            {
                // The preview extraction runs through the dispatcher; any failure there is logged
                // and returned as null instead of thrown.
                return DispatcherService.DispatcherInvoke(
                    () =>
                    {
                        var canvasSize = new System.Drawing.Size((int)size.Width, (int)size.Height);
                        return ((Image)parameter.GetPreviewImage(canvasSize))
                            .AsImageSource(96, 96);
                    });
            }
            catch (Exception ex)
            {
                Error(ex);
                return null;
            }
        }

        public Task<ImageSource> ProvideImageSourceAsync(ElementType parameter, Size size, string name = null)
        {
            return Task.FromResult(ProvideImageSource(parameter, size, name));
        }

        public Task<string> ProvideImageUriAsync(ElementType parameter, Size size, string name = null)
        {
            // Always completes with null, so HasThumbnailUriAsync always yields false.
            return Task.FromResult((string)null);
        }
    }
}
