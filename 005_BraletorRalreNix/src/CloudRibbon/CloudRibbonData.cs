/*
 * Data contracts for a ribbon layout read from serialized cloud data. The tree runs tabs → panels
 * → buttons, and each button has a command and a tooltip. The DataMember names are the exact keys
 * read, including the capitalized "Orientation", "ResizeStyle" and "SizeMode". Nullable flags are
 * null when a key is absent. The command classes shown treat such a null as false.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Braletor.RalreNix.CloudRibbon
{
    /// <summary>
    /// Root of the layout and the type to deserialize.
    /// </summary>
    [DataContract]
    internal class CloudRibbonData
    {
        [DataMember(Name = "tabs")]
        public List<CloudTabData> CloudTabs { get; set; }
    }

    [DataContract]
    internal class CloudTabData
    {
        [DataMember(Name = "panels")]
        public List<CloudPanel> CloudPanels { get; set; }

        [DataMember(Name = "previousTabName")]
        public string PreviousTabName { get; set; }

        [DataMember(Name = "tabName")]
        public string TabName { get; set; }
    }

    [DataContract]
    internal class CloudPanel
    {
        [DataMember(Name = "buttons")]
        public List<CloudButtonData> CloudButtons { get; set; }

        [DataMember(Name = "panelName")]
        public string PanelName { get; set; }

        [DataMember(Name = "previousPanelName")]
        public string PreviousPanelName { get; set; }
    }

    [DataContract]
    internal class CloudButtonData
    {
        [DataMember(Name = "buttonName")]
        public string ButtonName { get; set; }

        /// <summary>
        /// Passed to the commands as their CloudCommandData.
        /// </summary>
        [DataMember(Name = "command")]
        public CloudCommandData CloudCommandData { get; set; }

        [DataMember(Name = "toolTip")]
        public CloudToolTipData CloudToolTipData { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "image16")]
        public string Image16Url { get; set; }

        [DataMember(Name = "image32")]
        public string Image32Url { get; set; }

        [DataMember(Name = "isEnabled")]
        public bool? IsEnabled { get; set; }

        [DataMember(Name = "isVisible")]
        public bool? IsVisible { get; set; }

        /// <summary>
        /// Kept as raw integers. Nothing shown here maps them to enum values.
        /// </summary>
        [DataMember(Name = "Orientation")]
        public int? Orientation { get; set; }

        [DataMember(Name = "previousButtonName")]
        public string PreviousButtonName { get; set; }

        [DataMember(Name = "ResizeStyle")]
        public int? ResizeStyle { get; set; }

        [DataMember(Name = "shortCut")]
        public string ShortCut { get; set; }

        [DataMember(Name = "SizeMode")]
        public int? SizeMode { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }
    }

    [DataContract]
    internal class CloudToolTipData
    {
        [DataMember(Name = "expandedContent")]
        public string ExpandedContent { get; set; }

        [DataMember(Name = "expandedImage")]
        public string ExpandedImageUrl { get; set; }

        [DataMember(Name = "titleOnly")]
        public bool? TitleOnly { get; set; }

        [DataMember(Name = "title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// One command description shared by all command kinds. Which fields matter depends on Type:
    /// the Navigate* fields serve "navigateToBrowser", and the Xaml* fields serve "popUpWindow".
    /// </summary>
    [DataContract]
    internal class CloudCommandData
    {
        [DataMember(Name = "navigateUrl")]
        public string NavigateUrl { get; set; }

        /// <summary>
        /// When true, the URL goes through login and single sign-on before it is opened.
        /// </summary>
        [DataMember(Name = "navigateWithAuth")]
        public bool? NavigateWithAuth { get; set; }

        [DataMember(Name = "track")]
        public TrackData Track { get; set; }

        [DataMember(Name = "type")]
        public string Type { get; set; } // command_type

        /// <summary>
        /// Named buttons in the downloaded window get bound to these nested commands, so the
        /// structure can recurse.
        /// </summary>
        [DataMember(Name = "xamlObjectCommands")]
        public List<XamlObjectCommandData> XamlObjectCommands { get; set; }

        /// <summary>
        /// Also the cache key for the pop-up window, so two commands with the same URI share one
        /// window.
        /// </summary>
        [DataMember(Name = "xamlUri")]
        public string XamlUri { get; set; }

        [DataMember(Name = "xamlWindowIsModal")]
        public bool? XamlWindowIsModal { get; set; }

        /// <summary>
        /// Only "revit" (any case) has an effect: it makes the Revit main window the owner.
        /// </summary>
        [DataMember(Name = "xamlWindowOwner")]
        public string XamlWindowOwner { get; set; }
    }

    /// <summary>
    /// Links an x:Name in the downloaded XAML to the command that button should run.
    /// </summary>
    [DataContract]
    internal class XamlObjectCommandData
    {
        [DataMember(Name = "command")]
        public CloudCommandData CloudCommandData { get; set; }

        /// <summary>
        /// This is the defined name in XAML, for example:
        /// <Button
        ///     x:Name="CustomMinimizeButton"
        /// </summary>
        [DataMember(Name = "objectName")]
        public string ObjectName { get; set; }
    }

    /// <summary>
    /// Analytics event sent through IAnalyzeService.Track after a command succeeds, and only when
    /// IsOn is true.
    /// </summary>
    [DataContract]
    internal class TrackData
    {
        [DataMember(Name = "eventName")]
        public string EventName { get; set; }

        /// <summary>
        /// Passed on as-is together with EventName. It may be null.
        /// </summary>
        [DataMember(Name = "eventParam")]
        public IDictionary<string, string> EventParam { get; set; }

        [DataMember(Name = "isOn")]
        public bool? IsOn { get; set; }
    }
}
