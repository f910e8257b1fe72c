using System;
using Braletor.Goujianwu.VisualLib.Terms;

namespace Braletor.RalreNix
{
    /// <summary>
    /// Names of the add-in's ribbon tab, panels and recent-family galleries, and the time the family
    /// time stamps count from.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// A family's last use time is stored as the seconds elapsed since this moment; a stamp
        /// before it (the "-1" of a removal) keeps the family out of the recent list.
        /// </summary>
        internal static DateTime StartTime { get; } = new DateTime(1970, 1, 1);

        internal static string TabName => GjwTerms.ProductName;

        internal static string ProductPanelName => "构件库";

        internal static string RecentFamilyPanelName => "最近使用";

        internal static string RecentFamilyGalleryName => "RecentFamilyGallery";

        internal static string ModifyRecentFamilyPanelName => "最近使用的构件";

        internal static string ModifyRecentFamilyGalleryName => "ModifyRecentFamilyGallery";
    }
}
