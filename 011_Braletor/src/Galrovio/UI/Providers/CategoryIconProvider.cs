/*
 * Returns category icons as image sources, memoised per options value. Each icon is resolved from
 * a remote address built from category, size and colour, with a local path under the common
 * resource folder.
 */
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;
using System.Windows.Media;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Tools.Mixins;
using Braletor.Galrovio.UI.Entities;
using Braletor.Galrovio.UI.Interfaces;

namespace Braletor.Galrovio.UI.Providers
{
    public class CategoryIconProvider : ICategoryIconProvider
    {
        private ConcurrentDictionary<IconOptions, ImageSource> Icons { get; } =
            new ConcurrentDictionary<IconOptions, ImageSource>();

        public ImageSource GetIcon(IconOptions options)
        {
            return Icons.GetOrAdd(options,
                o => GetCategoryIcon(o.Parameter.ToString(), $"{o.Size}x{o.Size}", o.ColorHex));
        }

        private static ImageSource GetCategoryIcon(string categoryId, string size, string hex)
        {
            // For example, category 12, size 32 and colour FF0000 give the local name
            // category_12_32x32_ff0000.png; the whole name is lowercased.
            var fileName = ("category_" + categoryId + "_" + size + "_" + hex + ".png").ToLower();
            var uri = new Uri("http://static.content.example/resource/images/category/" + categoryId + "/" + size + "/" +
                              hex + ".png");
            var path = Path.Combine(ContentFolder.Default.CommonResourceFolder, fileName);
            return uri.ResolveAsCachedImageSource(path);
        }
    }
}
