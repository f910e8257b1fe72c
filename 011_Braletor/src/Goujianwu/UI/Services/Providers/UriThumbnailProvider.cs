/*
 * Produces thumbnails for a plain URI string. It maps the string through the static file service
 * and saves the image under ContentFolder.Default. The image methods cache by the raw URI string
 * alone, and their local folder is the URI's second '/' segment, or its Md5 when there is no '/'.
 * The URI method always uses the Md5 as the folder, so its file can sit at a different path from
 * the one the image methods write. Blank URIs give null without touching the network or the disk.
 */
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Storage;
using Braletor.Goujianwu.UI.Interfaces;


namespace Braletor.Goujianwu.UI.Services.Providers
{
	internal class UriThumbnailProvider : LogObject, IImageSourceProvider<string>
	{
		/// <summary>
		/// Created with the provider, unlike the lazily built caches of the other providers. Each
		/// is constructed with 50.
		/// </summary>
		private ICache<string, ImageSource> ContentThumbnailCache { get; } = new LeastRecentUsedCache<string, ImageSource>(50);
		private ICache<string, string> ContentThumbnailUriCache { get; } = new LeastRecentUsedCache<string, string>(50);
		private IStaticFileService _staticFileService;
		/// <summary>
		/// Resolved from Container on first use and reused after that.
		/// </summary>
		private IStaticFileService StaticFileService => _staticFileService ?? (_staticFileService = Container.GetService<IStaticFileService>());

		public bool HasThumbnail(string uri, Size size, string name = null) =>
			ProvideImageSource(uri, size, name) != null;

		/// <summary>
		/// No try/catch is needed here, because ProvideImageSourceAsync already turns failures into
		/// null.
		/// </summary>
		public async Task<bool> HasThumbnailAsync(string parameter, Size size, string name = null) =>
			await ProvideImageSourceAsync(parameter, size, name) != null;

		public async Task<bool> HasThumbnailUriAsync(string parameter, Size size, string name = null) =>
			!string.IsNullOrWhiteSpace(await ProvideImageUriAsync(parameter, size, name));

		public ImageSource ProvideImageSource(string uri, Size size, string name = null)
		{
			try
			{
				Info("Get thumbnail from uri: '" + uri + "'");

				if (!string.IsNullOrWhiteSpace(uri))
				{
					// For "/thumbs/a.png", Split gives "", "thumbs", "a.png", so the folder is
					// "thumbs". For "a.png" there is no second element, and the Md5 of the whole
					// URI is used.
					var cacheFolder = uri.Split('/').Skip(1).FirstOrDefault() ?? uri.Md5();
					// A caller-given name wins; otherwise the file name without extension is used,
					// e.g. "a" for "/thumbs/a.png".
					var cacheName = !string.IsNullOrWhiteSpace(name) ? name : Path.GetFileNameWithoutExtension(uri);

					// The key is only the URI. Later calls with another name or size get the first
					// cached image, and Result blocks the caller.
					var imageSource = ContentThumbnailCache.GetOrSet(uri, 
						uriStr => new Uri(StaticFileService.GetStaticFile(uriStr)).ResolveAsCachedImageSource(ContentFolder.Default.BuildThumbnailFilePath(cacheFolder, cacheName), new System.Drawing.Size((int)size.Width, (int)size.Height), isDependsOnDPI: false)).Result;

					if (imageSource != null)
						return imageSource;
				}

				return null;
			}
			catch(Exception e)
			{
				Error(e);
				return null;
			}
		}

		public async Task<ImageSource> ProvideImageSourceAsync(string uri, Size size, string name = null)
		{
			try
			{
				Info("Get thumbnail from uri: '" + uri + "'");

				if (!string.IsNullOrWhiteSpace(uri))
				{
					var cacheFolder = uri.Split('/').Skip(1).FirstOrDefault() ?? uri.Md5();
					var cacheName = !string.IsNullOrWhiteSpace(name) ? name : Path.GetFileNameWithoutExtension(uri);

					// Awaited form of the same lookup. It shares the cache with the sync method.
					var imageSource = await ContentThumbnailCache.GetOrSet(uri,
						uriStr => new Uri(StaticFileService.GetStaticFile(uriStr)).ResolveAsCachedImageSource(ContentFolder.Default.BuildThumbnailFilePath(cacheFolder, cacheName), new System.Drawing.Size((int)size.Width, (int)size.Height), isDependsOnDPI: false));

					if (imageSource != null)
						return imageSource;
				}

				return null;
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Runs synchronously and skips both caches and the size. It returns an existing file at
		/// the Md5-named path, or else the result of fetching the URI to that path.
		/// </summary>
		public Task<string> ProvideImageUriAsync(string uri, Size size, string name = null)
		{
			try
			{
				Info("Get thumbnail uri from uri: '" + uri + "'");

				if (!string.IsNullOrWhiteSpace(uri))
				{
					var imageCachePath = uri.Md5();
					var imageCacheName = !string.IsNullOrWhiteSpace(name) ? name : Path.GetFileNameWithoutExtension(uri);
					// When the URI has no usable file name and no name is given, the Md5 also
					// serves as the file name.
					if (string.IsNullOrWhiteSpace(imageCacheName))
						imageCacheName = imageCachePath;
					var cachePath = ContentFolder.Default.BuildThumbnailFilePath(imageCachePath, imageCacheName);
					if (File.Exists(cachePath))
						return Task.FromResult(cachePath);

					return Task.FromResult(new Uri(StaticFileService.GetStaticFile(uri)).ResolveAsFile(cachePath));
				}
				return Task.FromResult<string>(null);
			}
			catch (Exception e)
			{
				Error(e);
				return Task.FromResult<string>(null);
			}
		}
	}
}
