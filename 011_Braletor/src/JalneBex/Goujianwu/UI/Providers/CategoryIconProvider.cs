/*
 * Supplies category icons in three states, each kept in its own per-instance cache keyed by the
 * parameter object, so an icon is built once per key. On a cache miss, GetCategoryIcon builds a
 * remote URI and a local file path from the parameter's string form, the fixed 20x20 size and a
 * hex string. It then hands both to ResolveAsCachedImageSource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.Tools.Mixins;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.Core.Folders;

namespace Braletor.JalneBex.Goujianwu.UI.Providers
{
    public class CategoryIconProvider : IIconProvider
    {
        public ImageSource GetIconActive(object parameter)
        {
            // A null parameter yields null and is never cached.
            if (null == parameter) return null;

            // The lock stops two callers from adding the same key, which Dictionary.Add would
            // reject with an exception.
            lock (ActiveIcons)
            {
                if (!ActiveIcons.ContainsKey(parameter))
                {
                    var icon = GetCategoryIcon(parameter.ToString(), Size, "3b3b3b");
                    ActiveIcons.Add(parameter, icon);
                }
            }

            return ActiveIcons[parameter];
        }

        public ImageSource GetIconDisabled(object parameter)
        {
            if (null == parameter) return null;

            lock (DisableIcons)
            {
                if (!DisableIcons.ContainsKey(parameter))
                {
                    var icon = GetCategoryIcon(parameter.ToString(), Size, "cccccc");
                    DisableIcons.Add(parameter, icon);
                }
            }
            return DisableIcons[parameter];
        }

        public ImageSource GetIconNormal(object parameter)
        {
            if (null == parameter) return null;

            lock (NormalIcons)
            {
                if (!NormalIcons.ContainsKey(parameter))
                {
                    // Normal icons use the same hex string as disabled ones but are stored in a
                    // separate cache.
                    var icon = GetCategoryIcon(parameter.ToString(), Size, "cccccc");
                    NormalIcons.Add(parameter, icon);

                }
            }

            return NormalIcons[parameter];
        }

        private static ImageSource GetCategoryIcon(string categoryId, string size, string hex)
        {
            // For parameter 42 the file name is category_42_20x20_3b3b3b.png after lowercasing,
            // while the URI path ends in category/42/20x20/3b3b3b.png and is not lowercased.
            var fileName = ("category_" + categoryId + "_" + size + "_" + hex + ".png").ToLower();
            var uri = new Uri("http://static.iconhost.example/resource/images/category/" + categoryId + "/" + size + "/" +
                              hex + ".png");
            var path = Path.Combine(ContentFolder.Default.CommonResourceFolder, fileName);
            return uri.ResolveAsCachedImageSource(path);
        }

        private IDictionary<object, ImageSource> ActiveIcons { get; } = new Dictionary<object, ImageSource>();

        private IDictionary<object, ImageSource> DisableIcons { get; } = new Dictionary<object, ImageSource>();

        private IDictionary<object, ImageSource> NormalIcons { get; } = new Dictionary<object, ImageSource>();

        private string Size { get; } = "20x20";
    }
}
