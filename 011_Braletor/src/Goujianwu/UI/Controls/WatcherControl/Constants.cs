/*
 * Resource keys for the watcher control's screen, close box, watched data and container templates,
 * plus pack URIs of its dictionaries.
 */
namespace Braletor.Goujianwu.UI.Controls.WatcherControl
{
    public static class Constants
    {
        public const string KeyOfDefaultScreenTemplate = "DefaultScreenTemplate";
        public const string KeyOfDefaultCloseBoxTemplate = "DefaultCloseBoxTemplate";
        public const string KeyOfDefaultWatchedDataTemplate = "DefaultWatchedDataTemplate";
        public const string KeyOfDefaultWatcherContainerTemplate = "DefaultWatcherContainerTemplate";
        /// <summary>
        /// Both URIs point into the GarvaVel assembly.
        /// </summary>
        public const string UriOfSkeleton = "pack://application:,,,/GarvaVel;component/Controls/WatcherControl/Skeleton.xaml";
        public const string UriOfDefaultTemplates =
                "pack://application:,,,/GarvaVel;component/Controls/WatcherControl/DefaultTemplates.xaml";
    }
}
