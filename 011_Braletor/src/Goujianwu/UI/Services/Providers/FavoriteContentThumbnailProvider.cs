/*
 * Produces thumbnails for favorite entries. An .rfa file gets a thumbnail extracted by the Revit
 * file service, other files get none, and directories get a folder picture chosen by their
 * read-only flag. Images are cached in concurrent dictionaries: per size for default and folder
 * pictures, and per file id plus size for extracted thumbnails. The async image methods wrap the
 * synchronous path, and the URI method yields null, so HasThumbnailUriAsync is false for every
 * entry.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Entities.Favorite;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.Logger;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Properties;

namespace Braletor.Goujianwu.UI.Services.Providers
{
	internal class FavoriteContentThumbnailProvider : LogObject, IImageSourceProvider<FavoriteContentEntity>
	{
		/// <summary>
		/// Cache key pairing an entity id with a requested size. Equality compares both, and the
		/// hash multiplies the id hash by 397 before XOR with the size hash, treating a null id as
		/// 0.
		/// </summary>
		private struct ContentSize
		{
			public ContentSize(EntityId id, Size size)
			{
				Id = id;
				Size = size;
			}

			private EntityId Id { get; }
			private Size Size { get; }

			public override bool Equals(object obj)
			{
				if (!(obj is ContentSize))
					return false;
				return Equals((ContentSize)obj);
			}

			private bool Equals(ContentSize other)
			{
				// This is the static object.Equals, so two null ids are equal; otherwise the id's
				// own Equals decides.
				return Equals(Id, other.Id) && Size.Equals(other.Size);
			}

			public override int GetHashCode()
			{
				return ((Id != null ? Id.GetHashCode() : 0) * 397) ^ Size.GetHashCode();
			}

			public static bool operator ==(ContentSize left, ContentSize right)
			{
				return left.Equals(right);
			}

			public static bool operator !=(ContentSize left, ContentSize right)
			{
				return !left.Equals(right);
			}
		}

		private ConcurrentDictionary<Size, ImageSource> _defaultDirectoryImageSources;
		private ConcurrentDictionary<Size, ImageSource> _defaultFileImageSources;
		private ConcurrentDictionary<ContentSize, ImageSource> _fileImageSources;
		private ConcurrentDictionary<Size, ImageSource> _readonlyDirectoryImageSources;
		private IRevitFileService _revitFileService;

		private ConcurrentDictionary<Size, ImageSource> DefaultDirectoryImageSources =>
			_defaultDirectoryImageSources ?? (_defaultDirectoryImageSources = new ConcurrentDictionary<Size, ImageSource>());

		private ConcurrentDictionary<Size, ImageSource> DefaultFileImageSources =>
			_defaultFileImageSources ?? (_defaultFileImageSources = new ConcurrentDictionary<Size, ImageSource>());

		private ConcurrentDictionary<ContentSize, ImageSource> FileImageSources =>
			_fileImageSources ?? (_fileImageSources = new ConcurrentDictionary<ContentSize, ImageSource>());

		private ConcurrentDictionary<Size, ImageSource> DefaultReadonlyDirectoryImageSources =>
			_readonlyDirectoryImageSources ?? (_readonlyDirectoryImageSources = new ConcurrentDictionary<Size, ImageSource>());

		private IRevitFileService RevitFileService =>
			_revitFileService ?? (_revitFileService = Container.GetService<IRevitFileService>());

		public bool HasThumbnail(FavoriteContentEntity parameter, Size size, string name = null)
		{
			return ProvideImageSource(parameter, size, name) != null;
		}

		public Task<bool> HasThumbnailAsync(FavoriteContentEntity parameter, Size size, string name = null)
		{
			// Runs the synchronous lookup, including any blocking extraction, on a thread-pool
			// thread.
			return Task.Run(() => HasThumbnail(parameter, size, name));
		}

		public async Task<bool> HasThumbnailUriAsync(FavoriteContentEntity parameter, Size size, string name = null)
		{
			var imageUri = await ProvideImageUriAsync(parameter, size, name);
			return !string.IsNullOrWhiteSpace(imageUri);
		}

		public ImageSource ProvideImageSource(FavoriteContentEntity parameter, Size size, string name = null)
		{
			if (parameter is FavoriteFileEntity favoriteFile)
			{
				Info($"Get Thumbnail of file '{parameter?.PhysicalPath}'.");
				return ProvideFileImageSource(favoriteFile, size, name);
			}

			if (parameter is FavoriteDirectoryEntity favoriteDirectory)
				return ProvideDirectoryImageSource(favoriteDirectory, size, name);
			return null;
		}

		public Task<ImageSource> ProvideImageSourceAsync(FavoriteContentEntity parameter, Size size, string name = null)
		{
			// Runs synchronously on the caller's thread and then wraps the result in a completed
			// task.
			return Task.FromResult(ProvideImageSource(parameter, size, name));
		}

		public Task<string> ProvideImageUriAsync(FavoriteContentEntity parameter, Size size, string name = null)
		{
			return Task.FromResult((string)null);
		}

		private ImageSource ProvideDirectoryImageSource(FavoriteDirectoryEntity directory, Size size, string name)
		{
			// Read-only directories use a separate cache and picture, so the two folder kinds for
			// one size never overwrite each other.
			return (directory.IsReadonly ? DefaultReadonlyDirectoryImageSources : DefaultDirectoryImageSources).GetOrAdd(
				size,
				s =>
					(directory.IsReadonly ? Resources.pic_folder_revit : Resources.icon_folder)
					.Resize(new System.Drawing.Size((int)size.Width, (int)size.Height))
					.AsImageSource());
		}

		private ImageSource ProvideFileImageSource(FavoriteFileEntity file, Size size, string name)
		{
			try
			{
				var index = file.Name.LastIndexOf('.');
				var extension = index > 0 ? file.Name.Substring(index).ToLower() : "";
				if (extension == ".rfa")
				{
					// Keyed by file id and size, so each size of a file is extracted separately. A
					// failed extraction stores null, and later calls for that key reuse the null
					// without retrying.
					var imageSource = FileImageSources.GetOrAdd(
						new ContentSize(file.Id, size),
						s =>
						{
							// Blocks on the async extraction via Result. An exception there is
							// caught below and logged, and nothing is stored for the key.
							var result = RevitFileService.ExtractThumbnailAsync(file.PhysicalPath).Result;
							if (result.Result == Result.Success)
								return result.Data;

							return null;
						});
					// When no extracted thumbnail exists, the default file picture for that size
					// is used, so an .rfa file gets a picture rather than null unless an exception
					// occurs.
					if (imageSource == null)
						imageSource = DefaultFileImageSources.GetOrAdd(
							size,
							s =>
								Resources
								.default_thumbnail
								.Resize(new System.Drawing.Size((int)size.Width, (int)size.Height))
								.AsImageSource());
					return imageSource;
				}
				// Files without the .rfa extension return null, so HasThumbnail is false for them.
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
