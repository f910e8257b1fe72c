/*
 * Wraps a searchable content for display, passing its name, sort value and source through and
 * loading a 100 by 100 thumbnail on demand. The first read of Thumbnail starts the load and
 * returns null. The setter later raises a change notice so bindings pick up the image.
 */
using System.ComponentModel;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.UI.Interfaces;
using System.Runtime.CompilerServices;

namespace Braletor.Goujianwu.UI.ViewModels
{
    public class SearchableContentViewModel : ObservableObject
    {
        private object _thumbnail;
        private bool _thumbnailRequested;
        IImageSourceProvider<ISearchableContent> _thumbnailProvider;
        public SearchableContentViewModel(ISearchableContent content)
        {
            Content = content;
        }
        public ISearchableContent Content { get; }
        public string Name => Content.Name;
        public double? Sort => Content.Sort;

        public string Source => Content.Source;

        public object Thumbnail
        {
            get
            {
                // The flag keeps a still-null thumbnail from starting a new load on every read.
                if (_thumbnail == null && !_thumbnailRequested)
                {
                    _thumbnailRequested = true;
                    RefreshThumbnail();
                }
                return _thumbnail;
            }
            set
            {
                _thumbnail = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resolved from the container on first use and cached.
        /// </summary>
        private IImageSourceProvider<ISearchableContent> ThumbnailProvider
            => _thumbnailProvider ?? (_thumbnailProvider = Container.GetService<IImageSourceProvider<ISearchableContent>>());

        /// <summary>
        /// Tries an image URI first and uses it as the thumbnail. Otherwise it asks for an image
        /// source, whose result is assigned whatever it is.
        /// </summary>
        private async void RefreshThumbnail()
        {
            // we're first trying to download an thumbnail by image uri
                // and then try to download via image source if downloading image uri failed
            try
            {
                Info($"try to get thumbnail of search content '{Name}' by uri");
                string imageUri = await ThumbnailProvider.ProvideImageUriAsync(this.Content, new System.Windows.Size(100d, 100d), null);
                // A blank or missing URI, like an exception, falls through to the image-source
                // attempt below.
                if (!string.IsNullOrWhiteSpace(imageUri) && imageUri is string uri)
                {
                    Thumbnail = uri;
                    return;
                }
            }
            catch (System.Exception ex)
            {
                Error(ex);
            }
            
            Info($"fail to get thumbnail of search content '{Name}' by uri");

            Info($"try to get thumbnail of search content '{Name}' by imageSource");
            // Exceptions from this second attempt are logged.
            try
            {
                Thumbnail = await ThumbnailProvider.ProvideImageSourceAsync(Content, new System.Windows.Size(100d, 100d),
                    null);
            }
            catch (System.Exception ex)
            {
                Error(ex);
            }
        }

    }
}
