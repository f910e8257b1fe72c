/*
 * Produces thumbnails for content entries. Files ending in .rfa get a remote thumbnail cached
 * locally, other files fall back to a resized default picture, and directories get a resized
 * folder icon. ProvideImageSource and HasThumbnail share the same lookups, so asking whether a
 * thumbnail exists can itself trigger and cache the resolution. Concurrent dictionaries memoise
 * results: the default pictures by size, and the remote thumbnails by source id and name.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Mixins;
using Braletor.Galrovio.UI.Interfaces;
using Braletor.Galrovio.UI.Properties;
using Size = System.Windows.Size;

namespace Braletor.Galrovio.UI.Providers
{
    internal class ContentThumbnailProvider : LogObject, IImageSourceProvider<IContent>
    {
        private ConcurrentDictionary<Size, ImageSource> DefaultDirectoryImageSources { get; } =
            new ConcurrentDictionary<Size, ImageSource>();

        private ConcurrentDictionary<Size, ImageSource> DefaultFileImageSources { get; } =
            new ConcurrentDictionary<Size, ImageSource>();

        private ConcurrentDictionary<ThumbnailKey, ImageSource> RfaThumbnailImageSources { get; } =
            new ConcurrentDictionary<ThumbnailKey, ImageSource>();

        /// <summary>
        /// Formatted with the content source id and the thumbnail name, in that order.
        /// </summary>
        private string RfaThumbnailRemotePathTemplate { get; } =
            "http://static.content.example/metadata/{0}/thumbnails/{1}.png";

        private string RfaThumbnailName { get; } = "256_0";

        public ImageSource ProvideImageSource(IContent parameter, Size size, string name = null)
        {
            if (parameter == null) return null;
            return parameter.Type == ContentType.File
                ? ProvideFileImageSource(parameter, size, name) ?? ProvideFileDefaultImageSource(size)
                : ProvideDirectoryImageSource(parameter, size, name) ?? ProvideDirectoryDefaultImageSource(size);
        }

        public bool HasThumbnail(IContent parameter, Size size, string name = null)
        {
            // For non-file content the answer depends only on the default folder image, since
            // ProvideDirectoryImageSource returns it directly.
            if (parameter == null) return false;
            return parameter.Type == ContentType.File
                ? ProvideFileImageSource(parameter, size, name) != null
                : ProvideDirectoryImageSource(parameter, size, name) != null;
        }

        private static System.Drawing.Size ConvertSize(Size size)
        {
            // Casting truncates toward zero, so a width of 31.9 becomes 31.
            return new System.Drawing.Size((int) size.Width, (int) size.Height);
        }

        private ImageSource ProvideDirectoryDefaultImageSource(Size size)
        {
            // The resized icon is built on every call, but the update delegate returns the
            // existing entry. The first image stored for a size is kept and later ones are
            // discarded.
            DefaultDirectoryImageSources.AddOrUpdate(size, Resources.icon_folder
                .Resize(new System.Drawing.Size((int) size.Width, (int) size.Height))
                .AsImageSource(), (s, i) => i);
            return DefaultDirectoryImageSources[size];
        }

        private ImageSource ProvideDirectoryImageSource(IContent directoryContent, Size size, string name = null)
        {
            return ProvideDirectoryDefaultImageSource(size);
        }

        private ImageSource ProvideFileDefaultImageSource(Size size)
        {
            DefaultFileImageSources.AddOrUpdate(size,
                Resources.default_thumbnail.Resize(ConvertSize(size))
                    .AsImageSource(), (s, i) => i);
            return DefaultFileImageSources[size];
        }

        private ImageSource ProvideFileImageSource(IContent fileContent, Size size, string name = null)
        {
            try
            {
                var sourceId = fileContent.ContentSourceId.AsInt64();
                if (!sourceId.HasValue) return null;
                // A blank or null name falls back to the fixed default thumbnail name.
                var thumbnailName = string.IsNullOrWhiteSpace(name) ? RfaThumbnailName : name;
                // The extension needs a dot after the first character: 'Door.RFA' gives '.rfa',
                // while '.rfa' alone or 'Door' gives an empty string and no thumbnail.
                var fileExtension =
                    fileContent.Name.LastIndexOf('.') > 0
                        ? fileContent.Name.Substring(fileContent.Name.LastIndexOf('.')).ToLower()
                        : "";
                // Only .rfa files have a remote thumbnail; other extensions return null, so the
                // caller substitutes the default file picture.
                switch (fileExtension)
                {
                    case ".rfa":
                        // The factory receives the key itself, so both the remote address and the
                        // local cache path are built from the key's id and name.
                        return RfaThumbnailImageSources.GetOrAdd(new ThumbnailKey(sourceId, thumbnailName),
                            id =>
                                new Uri(string.Format(RfaThumbnailRemotePathTemplate, id.ContentSourceId.ToString(),
                                        id.ThumbnailName))
                                    .ResolveAsCachedImageSource(
                                        ContentFolder.Default.BuildThumbnailFilePath(id.ContentSourceId.ToString(),
                                            id.ThumbnailName),
                                        ConvertSize(size)));
                }

                return null;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into null, which the caller replaces with the
                // default file picture.
                Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Value key for the remote thumbnail cache. Two keys match when both the nullable source
        /// id and the name are equal, with names compared ordinally.
        /// </summary>
        private struct ThumbnailKey
        {
            public ThumbnailKey(long? sourceId, string name)
            {
                ContentSourceId = sourceId;
                ThumbnailName = name;
            }

            public long? ContentSourceId { get; }
            public string ThumbnailName { get; }

            public override bool Equals(object obj)
            {
                return obj != null && Equals((ThumbnailKey) obj);
            }

            private bool Equals(ThumbnailKey other)
            {
                return ContentSourceId == other.ContentSourceId && string.Equals(ThumbnailName, other.ThumbnailName);
            }

            public override int GetHashCode()
            {
                // Combines the id hash with the name hash; a null name contributes zero.
                return (ContentSourceId.GetHashCode() * 397) ^ (ThumbnailName != null ? ThumbnailName.GetHashCode() : 0);
            }

            public static bool operator ==(ThumbnailKey left, ThumbnailKey right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(ThumbnailKey left, ThumbnailKey right)
            {
                return !Equals(left, right);
            }
        }
    }
}
