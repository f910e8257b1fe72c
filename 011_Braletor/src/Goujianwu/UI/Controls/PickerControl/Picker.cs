/*
 * Defines a WPF user control for picking one item from ItemSource, with its look set through
 * several template dependency properties. Each template property defaults to an entry of one
 * shared ResourceDictionary, loaded once from a pack URI. Each instance also loads its own
 * Resources from a second pack URI in the constructor. InternalOnPickingCommand stores the item
 * passed to it in PickedItem and then forwards it to the OnPickingCommand supplied from outside.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Controls.PickerControl
{
    public class Picker : UserControl
    {
        /// <summary>
        /// Has no initializer, so it stays null until DefaultTemplates first fills it; the
        /// dependency property initializers below call DefaultTemplates during static
        /// initialization and all share this one dictionary.
        /// </summary>
        private static ResourceDictionary _defaultTemplates;
        private ICommand _internalOnPickingCommand;

        /// <summary>
        /// The default comes from DefaultTemplates by key, and the as cast gives a null default if
        /// that entry is not a ControlTemplate; the one template object is shared by every Picker
        /// that sets no template of its own.
        /// </summary>
        public static readonly DependencyProperty BungalowTemplateProperty =
            DependencyProperty.Register("BungalowTemplate", typeof (ControlTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultBungalowTemplate"] as ControlTemplate));

        public static readonly DependencyProperty CivilianDataTemplateProperty =
            DependencyProperty.Register("CivilianDataTemplate", typeof (DataTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultCivilianDataTemplate"] as DataTemplate));

        /// <summary>
        /// Defaults to 1 for every Picker that sets no value.
        /// </summary>
        public static readonly DependencyProperty DropDownOffsetProperty =
            DependencyProperty.Register("DropDownOffset", typeof (int), typeof (Picker), new PropertyMetadata(1));

        public static readonly DependencyProperty KingDataTemplateProperty =
            DependencyProperty.Register("KingDataTemplate", typeof (DataTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultKingDataTemplate"] as DataTemplate));

        public static readonly DependencyProperty CiviliansPanelTemplateProperty =
            DependencyProperty.Register("CiviliansPanelTemplate", typeof (ItemsPanelTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultCiviliansPanelTemplate"] as ItemsPanelTemplate));

        public static readonly DependencyProperty KingdomTemplateProperty =
            DependencyProperty.Register("KingdomTemplate", typeof (ControlTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultKingdomTemplate"] as ControlTemplate));

        /// <summary>
        /// Null by default, in which case InternalOnPickingCommand only updates PickedItem.
        /// </summary>
        public static readonly DependencyProperty OnPickingCommandProperty =
            DependencyProperty.Register("OnPickingCommand", typeof (ICommand), typeof (Picker), new PropertyMetadata(null));

        public static readonly DependencyProperty PalaceTemplateProperty =
            DependencyProperty.Register("PalaceTemplate", typeof (ControlTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultPalaceTemplate"] as ControlTemplate));

        public static readonly DependencyProperty ItemSourceProperty =
            DependencyProperty.Register("ItemSource", typeof (IEnumerable), typeof (Picker), new PropertyMetadata(null));

        /// <summary>
        /// Written by InternalOnPickingCommand and also settable from outside; it is typed object
        /// so any item type fits.
        /// </summary>
        public static readonly DependencyProperty PickedItemProperty =
            DependencyProperty.Register("PickedItem", typeof (object), typeof (Picker), new PropertyMetadata(null));

        public static readonly DependencyProperty ScepterTemplateProperty =
            DependencyProperty.Register("ScepterTemplate", typeof (ControlTemplate), typeof (Picker),
                                        new PropertyMetadata(
                                            DefaultTemplates["DefaultScepterTemplate"] as ControlTemplate));


        public Picker()
        {
            Initialize();
        }

        /// <summary>
        /// Loads the dictionary on first access and caches it in _defaultTemplates; because the
        /// dependency property fields call this getter, a failure to load the pack URI surfaces
        /// when the Picker type is first initialized.
        /// </summary>
        private static ResourceDictionary DefaultTemplates
        {
            get
            {
                return _defaultTemplates ??
                       (_defaultTemplates =
                        new ResourceDictionary
                            {
                                Source =
                                    new Uri(
                                    "pack://application:,,,/GarvaVel;component/Controls/PickerControl/DefaultTemplates.xaml",
                                    UriKind.RelativeOrAbsolute)
                            });
            }
        }

        /// <summary>
        /// Each wrapper below only calls GetValue and SetValue, so bindings and styles that set the
        /// dependency properties directly never pass through them.
        /// </summary>
        public ControlTemplate BungalowTemplate
        {
            get { return (ControlTemplate) GetValue(BungalowTemplateProperty); }
            set { SetValue(BungalowTemplateProperty, value); }
        }

        public DataTemplate CivilianDataTemplate
        {
            get { return (DataTemplate) GetValue(CivilianDataTemplateProperty); }
            set { SetValue(CivilianDataTemplateProperty, value); }
        }

        public ItemsPanelTemplate CiviliansPanelTemplate
        {
            get { return (ItemsPanelTemplate) GetValue(CiviliansPanelTemplateProperty); }
            set { SetValue(CiviliansPanelTemplateProperty, value); }
        }

        public int DropDownOffset
        {
            get { return (int) GetValue(DropDownOffsetProperty); }
            set { SetValue(DropDownOffsetProperty, value); }
        }

        public IEnumerable ItemSource
        {
            get { return (IEnumerable) GetValue(ItemSourceProperty); }
            set { SetValue(ItemSourceProperty, value); }
        }

        public DataTemplate KingDataTemplate
        {
            get { return (DataTemplate) GetValue(KingDataTemplateProperty); }
            set { SetValue(KingDataTemplateProperty, value); }
        }

        public ControlTemplate KingdomTemplate
        {
            get { return (ControlTemplate) GetValue(KingdomTemplateProperty); }
            set { SetValue(KingdomTemplateProperty, value); }
        }

        public ICommand OnPickingCommand
        {
            get { return (ICommand) GetValue(OnPickingCommandProperty); }
            set { SetValue(OnPickingCommandProperty, value); }
        }

        public ControlTemplate PalaceTemplate
        {
            get { return (ControlTemplate) GetValue(PalaceTemplateProperty); }
            set { SetValue(PalaceTemplateProperty, value); }
        }

        public object PickedItem
        {
            get { return GetValue(PickedItemProperty); }
            set { SetValue(PickedItemProperty, value); }
        }

        public ControlTemplate ScepterTemplate
        {
            get { return (ControlTemplate) GetValue(ScepterTemplateProperty); }
            set { SetValue(ScepterTemplateProperty, value); }
        }

        /// <summary>
        /// Created once per Picker on first read and then reused.
        /// </summary>
        public ICommand InternalOnPickingCommand
        {
            get
            {
                return _internalOnPickingCommand ??
                       (_internalOnPickingCommand =
                        new DelegateCommand(parameter =>
                                                {
                                                    // PickedItem is set before OnPickingCommand runs, so
                                                    // that command already sees the new pick; its
                                                    // Execute is called without consulting its
                                                    // CanExecute, and a null OnPickingCommand is
                                                    // skipped.
                                                    PickedItem = parameter;
                                                    OnPickingCommand?.Execute(parameter);
                                                }));
            }
        }

        /// <summary>
        /// Called from the constructor; it assigns Resources a new ResourceDictionary loaded from
        /// the Skeleton pack URI, so each Picker gets its own dictionary rather than the static
        /// default one.
        /// </summary>
        private void Initialize()
        {
            Resources = new ResourceDictionary
                            {
                                Source =
                                    new Uri(
                                    "pack://application:,,,/GarvaVel;component/Controls/PickerControl/Skeleton.xaml",
                                    UriKind.RelativeOrAbsolute)
                            };
        }
    }
}
