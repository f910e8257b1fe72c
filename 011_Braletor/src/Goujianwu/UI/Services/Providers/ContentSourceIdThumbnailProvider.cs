/*
 * Produces thumbnails for a ContentSourceId from a fixed remote layout instead of a per-item URI.
 * The remote address comes from a template that the static file service maps once and that is then
 * kept. Its first placeholder takes the id and its second takes the thumbnail name, which defaults
 * to "256_0". The local copy lives under ContentFolder.Default, in a folder named by the id's
 * ToString(). The sync and async image methods share one cache keyed on id plus name, and the URI
 * method goes straight to disk or download.
 */
using System;
using System.Windows;
using System.IO;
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
	internal class ContentSourceIdThumbnailProvider : LogObject, IImageSourceProvider<ContentSourceId>
	{
		/// <summary>
		/// Constructed with 50 on first access. Holds loaded images for both the sync and async
		/// image methods.
		/// </summary>
		private ICache<ThumbnailKey, ImageSource> _rfaThumbnailCache;
		private string _rfaThumbnailRemotePathTemplate;
		private ICache<ThumbnailKey, string> _rfaThumbnailUriCache;
		private IStaticFileService _staticFileService;

		private ICache<ThumbnailKey, ImageSource> RfaThumbnailCache =>
			_rfaThumbnailCache ?? (_rfaThumbnailCache = new LeastRecentUsedCache<ThumbnailKey, ImageSource>(50));

		/// <summary>
		/// GetStaticFile runs on the raw template before any string.Format, so the stored value
		/// must still carry its {0} and {1} placeholders.
		/// </summary>
		private string RfaThumbnailRemotePathTemplate =>
			_rfaThumbnailRemotePathTemplate ?? (_rfaThumbnailRemotePathTemplate = StaticFileService.GetStaticFile("/metadata/{0}/thumbnails/{1}.png"));

		private ICache<ThumbnailKey, string> RfaThumbnailUriCache =>
			_rfaThumbnailUriCache ?? (_rfaThumbnailUriCache = new LeastRecentUsedCache<ThumbnailKey, string>(50));

		private IStaticFileService StaticFileService =>
			_staticFileService ?? (_staticFileService = Container.GetService<IStaticFileService>());


		public bool HasThumbnail(ContentSourceId parameter, Size size, string name = null) =>
			ProvideImageSource(parameter, size, name) != null;

		/// <summary>
		/// Any exception is logged and reported as false.
		/// </summary>
		public async Task<bool> HasThumbnailAsync(ContentSourceId parameter, Size size, string name = null)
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

		public async Task<bool> HasThumbnailUriAsync(ContentSourceId parameter, Size size, string name = null) =>
			!string.IsNullOrWhiteSpace(await ProvideImageUriAsync(parameter, size, name));

		/// <summary>
		/// There is no null guard here. A null parameter throws at parameter.Id inside the try, so
		/// it is logged and null is returned.
		/// </summary>
		public ImageSource ProvideImageSource(ContentSourceId parameter, Size size, string name = null)
		{
			try
			{
				Info($"Get thumbnail of family from {nameof(ContentSourceIdThumbnailProvider)}. contentSourceId:'{parameter.Id}'");
				// A blank or null name falls back to "256_0".
				var thumbnailName = string.IsNullOrWhiteSpace(name) ? RfaThumbnailName : name;

				// With Id 42 and name "256_0", the template is filled with "42" and "256_0". The
				// image is saved under the path built from the key's ToString() and name. The size
				// is not in the key, and Result blocks the calling thread.
				return RfaThumbnailCache.GetOrSet(new ThumbnailKey(parameter, thumbnailName), key => new Uri(string.Format(RfaThumbnailRemotePathTemplate, key.ContentSourceId.Id.ToString(), key.ThumbnailName)).ResolveAsCachedImageSource(ContentFolder.Default.BuildThumbnailFilePath(key.ContentSourceId.ToString(), key.ThumbnailName), new System.Drawing.Size((int)size.Width, (int)size.Height), isDependsOnDPI: false)).Result;
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		public async Task<ImageSource> ProvideImageSourceAsync(ContentSourceId parameter, Size size, string name = null)
		{
			try
			{
				Info($"Get thumbnail of family from {nameof(ContentSourceIdThumbnailProvider)}. contentSourceId:'{parameter.Id}'");
				var thumbnailName = string.IsNullOrWhiteSpace(name) ? RfaThumbnailName : name;

				// Same lookup as the sync version, but awaited, so the calling thread is not held.
				return await RfaThumbnailCache.GetOrSet(new ThumbnailKey(parameter, thumbnailName), key => new Uri(string.Format(RfaThumbnailRemotePathTemplate, key.ContentSourceId.Id.ToString(), key.ThumbnailName)).ResolveAsCachedImageSource(ContentFolder.Default.BuildThumbnailFilePath(key.ContentSourceId.ToString(), key.ThumbnailName), new System.Drawing.Size((int)size.Width, (int)size.Height), isDependsOnDPI: false));
			}
			catch (Exception e)
			{
				Error(e);
				return null;
			}
		}

		/// <summary>
		/// The download URL here is filled with Id, like the image methods.
		/// </summary>
		public Task<string> ProvideImageUriAsync(ContentSourceId parameter, Size size, string name = null)
		{
			try
			{
				Info($"Get thumbnail uri of family from {nameof(ContentSourceIdThumbnailProvider)}. contentSourceId:'{parameter.Id}'");
				var thumbnailName = string.IsNullOrWhiteSpace(name) ? RfaThumbnailName : name;

				// Uses the same folder and name as the image methods, so a file saved by either
				// can be reused here.
				var cachePath = ContentFolder.Default.BuildThumbnailFilePath(parameter.ToString(), thumbnailName);
				if (File.Exists(cachePath))
					return Task.FromResult(cachePath);

				// Returns the result of fetching the remote thumbnail to cachePath. The call runs
				// synchronously and is wrapped in a completed task.
				return Task.FromResult(new Uri(string.Format(RfaThumbnailRemotePathTemplate, parameter.Id.ToString(), thumbnailName)).ResolveAsFile(cachePath));
			}
			catch (Exception e)
			{
				Error(e);
				return Task.FromResult<string>(null);
			}
		}

		private string RfaThumbnailName { get; } = "256_0";

		/// <summary>
		/// Cache key with value equality over the source id and the thumbnail name.
		/// </summary>
		private struct ThumbnailKey
		{
			public ThumbnailKey(ContentSourceId sourceId, string name)
			{
				ContentSourceId = sourceId;
				ThumbnailName = name;
			}

			public ContentSourceId ContentSourceId { get; }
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
				unchecked
				{
					// * binds tighter than ^, so this is (hash * 397) ^ nameHash. unchecked lets
					// the product wrap on overflow, and a null name contributes 0.
					return ContentSourceId.GetHashCode() * 397 ^ (ThumbnailName != null ? ThumbnailName.GetHashCode() : 0);
				}
			}

			public static bool operator ==(ThumbnailKey left, ThumbnailKey right)
			{
				return object.Equals(left, right);
			}

			public static bool operator !=(ThumbnailKey left, ThumbnailKey right)
			{
				return !object.Equals(left, right);
			}
		}
	}
}
