/*
 * Resource keys for the pager control's default templates. Pack URIs of its skeleton and
 * default-template dictionaries in the GarvaVel assembly.
 */
namespace Braletor.Goujianwu.UI.Controls.PagerControl
{
    public static class Constants
    {
        public const string KeyOfDefaultFoldedPagesTemplate = "DefaultFoldedPagesTemplate";
        public const string KeyOfDefaultPrePageButtonTemplate = "DefaultPrePageButtonTemplate";
        public const string KeyOfDefaultPosPageButtonTemplate = "DefaultPosPageButtonTemplate";
        public const string KeyOfDefaultPerPageButtonTemplate = "DefaultPerPageButtonTemplate";
        public const string KeyOfDefaultGoToPageButtonTemplate = "DefaultGoToPageButtonTemplate";

        /// <summary>
        /// Absolute pack URIs naming a component of that assembly, so they resolve the same from
        /// any assembly.
        /// </summary>
        public const string UriOfSkeleton =
            "pack://application:,,,/GarvaVel;component/Controls/PagerControl/Skeleton.xaml";

        public const string UriOfDefaultTemplates =
            "pack://application:,,,/GarvaVel;component/Controls/PagerControl/DefaultTemplates.xaml";
    }
}
