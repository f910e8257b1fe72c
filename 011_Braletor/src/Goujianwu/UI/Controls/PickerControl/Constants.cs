/*
 * Resource keys for the picker control's default templates and data templates, plus pack URIs of
 * its skeleton and default-template dictionaries in the GarvaVel assembly.
 */
namespace Braletor.Goujianwu.UI.Controls.PickerControl
{
    public static class Constants
    {
        public const string KeyOfDefaultPalaceTemplate = "DefaultPalaceTemplate";
        public const string KeyOfDefaultScepterTemplate = "DefaultScepterTemplate";
        public const string KeyOfDefaultKingDataTemplate = "DefaultKingDataTemplate";
        public const string KeyOfDefaultKingdomTemplate = "DefaultKingdomTemplate";
        public const string KeyOfDefaultCiviliansPanelTemplate = "DefaultCiviliansPanelTemplate";
        public const string KeyOfDefaultBungalowTemplate = "DefaultBungalowTemplate";
        public const string KeyOfDefaultCivilianDataTemplate = "DefaultCivilianDataTemplate";

        /// <summary>
        /// Same layout as the other controls: Controls/PickerControl/Skeleton.xaml and
        /// DefaultTemplates.xaml.
        /// </summary>
        public const string UriOfSkeleton = "pack://application:,,,/GarvaVel;component/Controls/PickerControl/Skeleton.xaml";
        public const string UriOfDefaultTemplates =
                "pack://application:,,,/GarvaVel;component/Controls/PickerControl/DefaultTemplates.xaml";
    }
}
