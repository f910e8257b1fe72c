/*
 * Sets a tab's normal and hover icons through TabItemProperty attached properties. Each icon is
 * built from a fixed remote image base URL plus the icon name, and is resolved through
 * ResolveAsCachedImageSource with a matching path in the common resource folder.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.Core.Folders;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.DependencyProperties;

namespace Braletor.Galrovio.UI.Extensions
{
    internal static class TabItemExtensions
    {
        internal static void SetIcon(this TabItem tab, string iconName, string iconHoverName)
        {
            // Any exception is swallowed, so a failure on the normal icon also leaves the hover
            // icon unset.
            try
            {
                TabItemProperty.SetTabIcon(tab, new Uri(@"http://static.assets.example/resource/images/" + iconName).ResolveAsCachedImageSource(Path.Combine(ContentFolder.Default.CommonResourceFolder, iconName)));
                TabItemProperty.SetTabIconHover(tab, new Uri(@"http://static.assets.example/resource/images/" + iconHoverName).ResolveAsCachedImageSource(Path.Combine(ContentFolder.Default.CommonResourceFolder, iconHoverName)));
            }
            catch (Exception)
            {
            }
        }
    }
}
