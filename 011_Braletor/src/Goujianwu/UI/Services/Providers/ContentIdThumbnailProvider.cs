/*
 * Produces thumbnails for a ContentId, either as an ImageSource or as a local file path. Every
 * path first settles on a thumbnail name: the caller's name, else the file name of
 * ContentId.ThumbnailUri without extension, else "256_0". That name and the id give a file path
 * under ContentFolder.Default. The sync and async image methods share one cache keyed on id plus
 * name. The URI method skips the caches and checks the disk first. The static file service is
 * resolved from Container only when it is first needed, and it maps ThumbnailUri to an absolute
 * address.
 */
using System;
using System.IO;
using System.Windows;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Domain;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.Tools.Storage;
using Braletor.Goujianwu.UI.Interfaces;


namespace Braletor.Goujianwu.UI.Services.Providers
{
	internal class ContentIdThumbnailProvider : LogObject, IImageSourceProvider<ContentId>
	{
		private IStaticFileService _staticFileService;
		/// <summary>
		/// Constructed with 50 on first access. Shared by the sync and async image methods, so a
		/// hit from either serves both.
		/// </summary>
		private ICache<ThumbnailKey, ImageSource> _thumbnailCache;
		private ICache<ThumbnailKey, string> _thumbnailUriCache;


		/// <summary>
		/// Resolved from Container on the first call and reused after that.
		/// </summary>
		public IStaticFileService StaticFileService =>
			_staticFileService ?? (_staticFileService = Container.GetService<IStaticFileService>());

		private ICache<ThumbnailKey, ImageSource> ThumbnailCache =>
			_thumbnailCache ?? (_thumbnailCache = new LeastRecentUsedCache<ThumbnailKey, ImageSource>(50));

		private ICache<ThumbnailKey, string> ThumbnailUriCache =>
			_thumbnailUriCache ?? (_thumbnailUriCache = new LeastRecentUsedCache<ThumbnailKey, string>(50));


		public bool HasThumbnail(ContentId contentId, Size size, string name = null) =>
			ProvideImageSource(contentId, size, name) != null;

		/// <summary>
		/// Any exception from the lookup is logged and reported as false rather than thrown.
		/// </summary>
		public async Task<bool> HasThumbnailAsync(ContentId parameter, Size size, string name = null)
		{
			try
			{
				return await ProvideImageSourceAsync(parameter, size, name) != null;
			}
			catch (Exception e)
			{
				Error(e);
				return false;
			}
		}

		/// <summary>
		/// True only when the returned path is non-blank, so a null from a failed or null-id lookup
		/// gives false.
		/// </summary>
		public async Task<bool> HasThumbnailUriAsync(ContentId parameter, Size size, string name = null) =>
			!string.IsNullOrWhiteSpace(await ProvideImageUriAsync(parameter, size, name));

		/// <summary>
		/// Blocks the caller on the cached task through Result. Any failure, including one thrown
		/// from inside the task, is logged and turns into null.
		/// </summary>
		public ImageSource ProvideImageSource(ContentId contentId, Size size, string name = null)
		{
			if (contentId == null)
				return null;

			try
			{
				Info($"Get thumbnail of family from {nameof(ContentIdThumbnailProvider)}. contentId:'{contentId.Id}', thumbnailUri:{contentId.ThumbnailUri}");
				// Width and height are truncated toward zero when cast, so 128.7 x 96.2 becomes
				// 128 x 96.
				var drawingSize = new System.Drawing.Size((int)size.Width, (int)size.Height);

				if (string.IsNullOrWhiteSpace(name))
				{
					// For example, ThumbnailUri "/x/y/256_1.png" gives "256_1". A null or blank
					// URI gives a blank name, which falls through to the default.
					name = Path.GetFileNameWithoutExtension(contentId.ThumbnailUri);
					if (string.IsNullOrWhiteSpace(name))
						name = DefaultThumbnailName;
				}

				// The requested size is not part of the key. An image cached at one size is
				// returned for later requests at any other size with the same id and name.
				var thumbnailKey = new ThumbnailKey(contentId, name);
				var cachePath = ContentFolder.Default.BuildThumbnailFilePath(thumbnailKey.ContentId.ToString(),
					thumbnailKey.ThumbnailName);

				// On a miss, the factory resolves ThumbnailUri through the static file service and
				// loads the image, saving it at cachePath.
				return ThumbnailCache.GetOrSet(thumbnailKey, key => new Uri(StaticFileService.GetStaticFile(contentId.ThumbnailUri)).ResolveAsCachedImageSource(cachePath, drawingSize, isDependsOnDPI: false)).Result;
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		public async Task<ImageSource> ProvideImageSourceAsync(ContentId contentId, Size size, string name = null)
		{
			if(contentId == null)
				return null;

			try
			{
				Info($"Get thumbnail of family from {nameof(ContentIdThumbnailProvider)}. contentId:'{contentId.Id}', thumbnailUri:{contentId.ThumbnailUri}");
				var drawingSize = new System.Drawing.Size((int)size.Width, (int)size.Height);

				if (string.IsNullOrWhiteSpace(name))
				{
					name = Path.GetFileNameWithoutExtension(contentId.ThumbnailUri);
					if (string.IsNullOrWhiteSpace(name))
						name = DefaultThumbnailName;
				}

				var thumbnailKey = new ThumbnailKey(contentId, name);
				var cachePath = ContentFolder.Default.BuildThumbnailFilePath(thumbnailKey.ContentId.ToString(),
					thumbnailKey.ThumbnailName);

				return await ThumbnailCache.GetOrSet(thumbnailKey, key => new Uri(StaticFileService.GetStaticFile(contentId.ThumbnailUri)).ResolveAsCachedImageSource(cachePath, drawingSize, isDependsOnDPI: false));
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// Runs synchronously and returns already-completed tasks. It uses neither cache nor the
		/// size. A file already at cachePath is returned as is; otherwise the remote thumbnail is
		/// fetched to that path by ResolveAsFile.
		/// </summary>
		public Task<string> ProvideImageUriAsync(ContentId contentId, Size size, string name = null)
		{
			if (contentId == null)
				return Task.FromResult<string>(null);

			try
			{
				Info($"Get thumbnail uri of family from {nameof(ContentIdThumbnailProvider)}. contentId:'{contentId.Id}', thumbnailUri:{contentId.ThumbnailUri}");

				if (string.IsNullOrWhiteSpace(name))
				{
					name = Path.GetFileNameWithoutExtension(contentId.ThumbnailUri);
					if (string.IsNullOrWhiteSpace(name))
						name = DefaultThumbnailName;
				}

				var cachePath = ContentFolder.Default.BuildThumbnailFilePath(contentId.ToString(), name);
				if (File.Exists(cachePath))
					return Task.FromResult(cachePath);

				return Task.FromResult(new Uri(StaticFileService.GetStaticFile(contentId.ThumbnailUri)).ResolveAsFile(cachePath));
			}
			catch (Exception e)
			{
				Error(e);
				return Task.FromResult<string>(null);
			}
		}

		private string DefaultThumbnailName { get; } = "256_0";

		/// <summary>
		/// Cache key with value equality over the id and the thumbnail name. Two names for the same
		/// content get separate entries.
		/// </summary>
		private struct ThumbnailKey
		{
			public ThumbnailKey(ContentId contentId, string name)
			{
				ContentId = contentId;
				ThumbnailName = name;
			}

			public ContentId ContentId { get; }
			public string ThumbnailName { get; }

			public override bool Equals(object obj)
			{
				return obj != null && Equals((ThumbnailKey)obj);
			}

			private bool Equals(ThumbnailKey other)
			{
				return ContentId == other.ContentId && string.Equals(ThumbnailName, other.ThumbnailName);
			}

			public override int GetHashCode()
			{
				unchecked
				{
					// unchecked lets the multiply-by-397 wrap on overflow instead of throwing. A
					// null name adds 0 to the hash.
					return (ContentId.GetHashCode() * 397) ^ (ThumbnailName != null ? ThumbnailName.GetHashCode() : 0);
				}
			}

			public static bool operator ==(ThumbnailKey left, ThumbnailKey right)
			{
				// object.Equals boxes both keys and ends in the Equals override above.
				return object.Equals(left, right);
			}

			public static bool operator !=(ThumbnailKey left, ThumbnailKey right)
			{
				return !object.Equals(left, right);
			}
		}
	}
}
