/*
 * Resolves thumbnails for content items, either as WPF image sources or as URI strings, with sync
 * and async variants that follow the same order. Files first try their own thumbnail through the
 * content-id provider, then, for .rfa names only, the content-source-id provider. Directories
 * never get past the default folder icon. When nothing is found, the public Provide methods fall
 * back to a default picture, while HasThumbnail reports only whether a file lookup produced an
 * image. Both delegate providers are resolved lazily from the container, and default images are
 * cached per size.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;
using Braletor.Goujianwu.VisualLib.Pictures;

namespace Braletor.Goujianwu.UI.Services.Providers
{
	internal class ContentThumbnailProvider : LogObject, IImageSourceProvider<IContent>
	{
		private IImageSourceProvider<ContentId> _contentIdImageSourceProvider;
		private IImageSourceProvider<ContentSourceId> _contentSourceIdThumbnailProvider;
		/// <summary>
		/// Per-size caches of resized default images, created on first access and keyed by the WPF
		/// Size with its double width and height.
		/// </summary>
		private ConcurrentDictionary<Size, ImageSource> _defaultDirectoryImageSources;
		private ConcurrentDictionary<Size, ImageSource> _defaultFileImageSources;

		private IImageSourceProvider<ContentId> ContentIdImageSourceProvider =>
			_contentIdImageSourceProvider ?? (_contentIdImageSourceProvider = Container.GetService<IImageSourceProvider<ContentId>>());

		private IImageSourceProvider<ContentSourceId> ContentSourceIdThumbnailProvider =>
			_contentSourceIdThumbnailProvider ?? (_contentSourceIdThumbnailProvider = Container.GetService<IImageSourceProvider<ContentSourceId>>());

		private ConcurrentDictionary<Size, ImageSource> DefaultDirectoryImageSources =>
			_defaultDirectoryImageSources ?? (_defaultDirectoryImageSources = new ConcurrentDictionary<Size, ImageSource>());

		private ConcurrentDictionary<Size, ImageSource> DefaultFileImageSources =>
			_defaultFileImageSources ?? (_defaultFileImageSources = new ConcurrentDictionary<Size, ImageSource>());

		/// <summary>
		/// For directories the answer never consults the delegate providers, since
		/// ProvideDirectoryImageSource returns the default folder icon.
		/// </summary>
		public bool HasThumbnail(IContent parameter, Size size, string name = null)
		{
			if (parameter == null)
				return false;
			if (parameter.Type == ContentType.File)
				return ProvideFileImageSource(parameter, size, name) != null;
			return ProvideDirectoryImageSource(parameter, size, name) != null;
		}

		public async Task<bool> HasThumbnailAsync(IContent parameter, Size size, string name = null)
		{
			if (parameter == null)
				return false;
			if (parameter.Type == ContentType.File)
				return (await ProvideFileImageSourceAsync(parameter, size, name)) != null;
			return ProvideDirectoryImageSource(parameter, size, name) != null;
		}

		/// <summary>
		/// A null parameter yields false. Otherwise the URI already includes the default fallback,
		/// so the answer is false only if that default URI is blank.
		/// </summary>
		public async Task<bool> HasThumbnailUriAsync(IContent parameter, Size size, string name = null)
		{
			var imageUri = await ProvideImageUriAsync(parameter, size, name);
			return !string.IsNullOrWhiteSpace(imageUri);
		}

		public ImageSource ProvideImageSource(IContent parameter, Size size, string name = null)
		{
			if (parameter == null)
				return null;
			if (parameter.Type == ContentType.File)
				return ProvideFileImageSource(parameter, size, name) ?? ProvideFileDefaultImageSource(size);
			return ProvideDirectoryImageSource(parameter, size, name) ?? ProvideDirectoryDefaultImageSource(size);
		}

		public async Task<ImageSource> ProvideImageSourceAsync(IContent parameter, Size size, string name = null)
		{
			if (parameter == null)
				return null;
			if (parameter.Type == ContentType.File)
				return (await ProvideFileImageSourceAsync(parameter, size, name)) ?? ProvideFileDefaultImageSource(size);
			return ProvideDirectoryImageSource(parameter, size, name) ?? ProvideDirectoryDefaultImageSource(size);
		}

		public async Task<string> ProvideImageUriAsync(IContent parameter, Size size, string name = null)
		{
			if (parameter == null)
				return null;
			if (parameter.Type == ContentType.File)
				return (await ProvideFileImageUriAsync(parameter, size, name)) ?? ProvideFileDefaultImageUri(size);
			return ProvideDirectoryImageUri(parameter, size, name) ?? ProvideDirectoryDefaultImageUri(size);
		}

		/// <summary>
		/// The casts truncate toward zero, so 48.7 x 32.2 becomes 48 x 32.
		/// </summary>
		private static System.Drawing.Size ConvertSize(Size size)
		{
			return new System.Drawing.Size((int)size.Width, (int)size.Height);
		}

		private ImageSource ProvideDirectoryDefaultImageSource(Size size)
		{
			Info($"get default thumbnail of directory by size '{size}'");
			// AddOrUpdate resizes the icon on every call, but the update delegate returns the
			// existing value, so the first image stored for a size is the one handed out.
			return DefaultDirectoryImageSources.AddOrUpdate(
				size,
				Resources.icon_folder
					.Resize(new System.Drawing.Size((int)size.Width, (int)size.Height))
					.AsImageSource(), (s, i) => i);
		}

		private string ProvideDirectoryDefaultImageUri(Size size)
		{
			return GjwPictures.DefaultFolderThumbnailUri;
		}

		/// <summary>
		/// Directory content and name only appear in the log; every directory gets the default
		/// folder icon for the size.
		/// </summary>
		private ImageSource ProvideDirectoryImageSource(IContent directoryContent, Size size, string name = null)
		{
			Info($"get thumbnail of directory '{directoryContent?.Name}'");
			return ProvideDirectoryDefaultImageSource(size);
		}

		private string ProvideDirectoryImageUri(IContent directoryContent, Size size, string name = null)
		{
			return ProvideDirectoryDefaultImageUri(size);
		}

		private ImageSource ProvideFileDefaultImageSource(Size size)
		{
			// Uses the same keep-existing pattern as the folder icon, then reads the value back by
			// key rather than taking AddOrUpdate's return.
			DefaultFileImageSources.AddOrUpdate(
				size,
				GjwPictures.DefaultFileThumbnail
					.Resize(ConvertSize(size))
					.AsImageSource(),
				(s, i) => i);
			return DefaultFileImageSources[size];
		}

		private string ProvideFileDefaultImageUri(Size size)
		{
			return GjwPictures.DefaultFileThumbnailUri;
		}

		/// <summary>
		/// Lookup order is the item's own thumbnail via its numeric Id, then the .rfa route via
		/// ContentSourceId. A null result tells the caller to use the default.
		/// </summary>
		private ImageSource ProvideFileImageSource(IContent fileContent, Size size, string name = null)
		{
			try
			{
				// Errors in the own-thumbnail attempt are logged and swallowed here, so the .rfa
				// route still runs.
				if (!string.IsNullOrWhiteSpace(fileContent.Thumbnail))
					try
					{
						// AsInt64 yields a nullable, so a non-numeric Id skips the content-id
						// provider.
						var id = fileContent.Id.AsInt64();
						if (id.HasValue)
						{
							var imageSource =
								ContentIdImageSourceProvider.ProvideImageSource(new ContentId(id.Value)
																				{
																					ThumbnailUri =
																						fileContent.Thumbnail
																				}, size, name);
							if (imageSource != null)
								return imageSource;
						}
					}
					catch (Exception ex)
					{
						Error(ex);
					}

				// Without a numeric source id no further lookup is possible, so null is returned
				// even for .rfa files.
				var contentSourceIdNullable = fileContent.ContentSourceId.AsInt64();
				if (!contentSourceIdNullable.HasValue)
					return null;
				// The extension starts at the last dot and requires it after the first character:
				// "Door.RFA" gives ".rfa", while ".rfa" alone or "Door" gives an empty string.
				var extension = fileContent.Name.LastIndexOf('.') > 0
								? fileContent.Name.Substring(fileContent.Name.LastIndexOf('.')).ToLower()
								: "";
				if (extension == ".rfa")
					return ContentSourceIdThumbnailProvider.ProvideImageSource(new ContentSourceId(contentSourceIdNullable.Value), size, name);
				return null;
			}
			catch (Exception e)
			{
				// The outer catch covers failures such as a null Name or a throwing source-id
				// provider, turning them into a null result.
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Async twin of ProvideFileImageSource with the same order and fallbacks; only the
		/// delegate calls are awaited.
		/// </summary>
		private async Task<ImageSource> ProvideFileImageSourceAsync(IContent fileContent, Size size, string name = null)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(fileContent.Thumbnail))
					try
					{
						var idNullable = fileContent.Id.AsInt64();
						if (idNullable.HasValue)
						{
							var imageSource =
								await
									ContentIdImageSourceProvider.ProvideImageSourceAsync(new ContentId(idNullable.Value)
																						 {
																							 ThumbnailUri =
																								 fileContent.Thumbnail
																						 }, size, name);
							if (imageSource != null)
								return imageSource;
						}
					}
					catch (Exception ex)
					{
						Error(ex);
					}

				var contentSourceIdNullable = fileContent.ContentSourceId.AsInt64();
				if (!contentSourceIdNullable.HasValue)
					return null;
				var extension = fileContent.Name.LastIndexOf('.') > 0
								? fileContent.Name.Substring(fileContent.Name.LastIndexOf('.')).ToLower()
								: "";
				if (extension == ".rfa")
					return
						await
							ContentSourceIdThumbnailProvider.ProvideImageSourceAsync(
								new ContentSourceId(contentSourceIdNullable.Value), size, name);
				return null;
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Follows the same lookup order for URIs. A blank URI from the content-id provider counts
		/// as missing, so the .rfa route is tried next.
		/// </summary>
		private async Task<string> ProvideFileImageUriAsync(IContent fileContent, Size size, string name = null)
		{
			try
			{
				if (!string.IsNullOrWhiteSpace(fileContent.Thumbnail))
					try
					{
						var idNullable = fileContent.Id.AsInt64();
						if (idNullable.HasValue)
						{
							var imageSource =
								await
									ContentIdImageSourceProvider.ProvideImageUriAsync(new ContentId(idNullable.Value)
																					  {
																						  ThumbnailUri =
																							  fileContent.Thumbnail
																					  }, size, name);
							if (imageSource != null &&
								!string.IsNullOrWhiteSpace(imageSource))
								return imageSource;
						}
					}
					catch (Exception ex)
					{
						Error(ex);
					}

				var contentSourceIdNullable = fileContent.ContentSourceId.AsInt64();
				if (!contentSourceIdNullable.HasValue)
					return null;
				var extension = fileContent.Name.LastIndexOf('.') > 0
								? fileContent.Name.Substring(fileContent.Name.LastIndexOf('.')).ToLower()
								: "";
				if (extension == ".rfa")
					return
						await
							ContentSourceIdThumbnailProvider.ProvideImageUriAsync(new ContentSourceId(contentSourceIdNullable.Value), size, name);
				return null;
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}
	}
}
