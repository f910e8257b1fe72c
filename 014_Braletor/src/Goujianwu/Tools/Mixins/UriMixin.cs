using System;
using System.Windows.Media;
using Braletor.Goujianwu.Tools.Extensions;

namespace Braletor.Goujianwu.Tools.Mixins
{
    /// <summary>
    /// Uri helper under its older name; the work is done by UriExtensions.
    /// </summary>
    public static class UriMixin
    {
        /// <summary>
        /// Loads the image from the cache path, downloading it there first when missing. A
        /// non-empty size decodes the image to that width.
        /// </summary>
        public static ImageSource ResolveAsCachedImageSource(this Uri uri, string cachePath,
            System.Drawing.Size size = default) =>
            UriExtensions.ResolveAsCachedImageSource(uri, cachePath, size);
    }
}
