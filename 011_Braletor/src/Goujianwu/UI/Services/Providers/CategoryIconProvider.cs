/*
 * Returns category icons as WPF image sources, downloading each from a static-file URL and caching
 * it on disk and in memory. GetIcon memoizes per IconOptions value, so equal options share one
 * ImageSource, and the disk file name is built from the same category id, size and color as the
 * remote path.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Windows.Media;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Interfaces;
using Folders = Braletor.Goujianwu.Core.Folders;

namespace Braletor.Goujianwu.UI.Services.Providers
{
	public class CategoryIconProvider : ContainerObject, ICategoryIconProvider
	{
		private IStaticFileService _staticFileService;

		private IStaticFileService StaticFileService =>
			_staticFileService ?? (_staticFileService = Container.GetService<IStaticFileService>());

		private ConcurrentDictionary<IconOptions, ImageSource> Icons { get; } = new ConcurrentDictionary<IconOptions, ImageSource>();

		public ImageSource GetIcon(IconOptions options)
		{
			// Size fills both dimensions, so a Size of 32 becomes the segment "32x32".
			return Icons.GetOrAdd(options, o =>GetCategoryIcon(o.Parameter.ToString(), $"{o.Size}x{o.Size}", o.ColorHex));
		}

		private ImageSource GetCategoryIcon(string categoryId, string size, string hex)
		{
			// Lower-casing lets ids or hex colors that differ only in case share one cached file.
			var fileName = $"category_{categoryId}_{size}_{hex}.png".ToLower();
			var uri =
				new
					Uri(
					StaticFileService.GetStaticFile($"/resource/images/category/{categoryId}/{size}/{hex}.png"));
			var path = Path.Combine(Folders.ContentFolder.Default.CommonResourceFolder, fileName);
			return uri.ResolveAsCachedImageSource(path);
		}
	}
}
