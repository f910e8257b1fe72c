/*
 * Hides itself whenever WatchedTarget equals ExcludedValue and shows itself otherwise, by setting
 * its own Visibility. The change callbacks of both properties run the same comparison from
 * opposite sides. When either side is a string, they first treat null, empty and whitespace as one
 * value; otherwise they fall back to object.Equals. OnClosedCommand copies ExcludedValue into
 * WatchedTarget, which drives the control back into the hidden state. The hide and show steps are
 * virtual, so derived controls can change what entering or leaving the excluded state does.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Braletor.Goujianwu.UI.Controls.WatcherControl
{
    public class Watcher : UserControl
    {
        private static ResourceDictionary _defaultTemplates;
        private ICommand _onClosedCommand;

        /// <summary>
        /// The template properties here default to null, unlike Picker's, so nothing supplies a
        /// template unless one is set.
        /// </summary>
        public static readonly DependencyProperty CloseBoxTemplateProperty =
            DependencyProperty.Register("CloseBoxTemplate", typeof (ControlTemplate), typeof (Watcher),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Registered with a change callback, so each new ExcludedValue re-runs the comparison
        /// against the current WatchedTarget.
        /// </summary>
        public static readonly DependencyProperty ExcludedValueProperty =
            DependencyProperty.Register("ExcludedValue", typeof (object), typeof (Watcher),
                                        new PropertyMetadata(null,
                                                             (DependencyObject o, DependencyPropertyChangedEventArgs e)
                                                             =>
                                                               {
                                                                   // The sender arrives as a DependencyObject; the as
                                                                   // cast and the null check limit the body to Watcher
                                                                   // instances.
                                                                   var watcher = o as Watcher;
                                                                   if (watcher != null)
                                                                       {
                                                                           // The blank-string rule applies when either value is
                                                                           // a string; inside this callback ExcludedValue
                                                                           // already holds e.NewValue, so the test covers the
                                                                           // new value and the current target.
                                                                           if (watcher.ExcludedValue is string ||
                                                                               watcher.WatchedTarget is string)
                                                                               {
                                                                                   // Example: ExcludedValue is set to "" while
                                                                                   // WatchedTarget is null; "" is a string and blank,
                                                                                   // and the ?. turns the null target into a null
                                                                                   // string that also counts as blank, so the control
                                                                                   // collapses.
                                                                                   if (
                                                                                       string.IsNullOrWhiteSpace(
                                                                                           e.NewValue?.ToString()))
                                                                                       {
                                                                                           if (
                                                                                               string.IsNullOrWhiteSpace
                                                                                                   (
                                                                                                       watcher.
                                                                                                           WatchedTarget
                                                                                                           ?.ToString())
                                                                                               )
                                                                                               {
                                                                                                   // Return here so the comparison below
                                                                                                   // cannot show the control again, since "" and "  "
                                                                                                   // are not equal.
                                                                                                   watcher.OnExcludedEnter
                                                                                                       ();
                                                                                                   return;
                                                                                               }
                                                                                       }
                                                                               }
                                                                           // This uses object.Equals, so value-equal boxed
                                                                           // values such as two separate boxed 5s match,
                                                                           // and equal strings match even when they are
                                                                           // different instances.
                                                                           if (Equals(e.NewValue, watcher.WatchedTarget))
                                                                               watcher.OnExcludedEnter();
                                                                           // This test is the negation of the one above, so
                                                                           // exactly one of Enter and Leave runs here; for
                                                                           // example, ExcludedValue "" with WatchedTarget "a"
                                                                           // skips the early return, compares unequal and shows
                                                                           // the control.
                                                                           if (!Equals(e.NewValue, watcher.WatchedTarget))
                                                                               watcher.OnExcludedLeave();
                                                                       }
                                                               }));

        public static readonly DependencyProperty ScreenTemplateProperty =
            DependencyProperty.Register("ScreenTemplate", typeof (ControlTemplate), typeof (Watcher),
                                        new PropertyMetadata(null));

        /// <summary>
        /// TargetDescription defaults to the literal text Description when nothing is set.
        /// </summary>
        public static readonly DependencyProperty TargetDescriptionProperty =
            DependencyProperty.Register("TargetDescription", typeof (string), typeof (Watcher),
                                        new PropertyMetadata("Description"));

        public static readonly DependencyProperty WatchedDataTemplateProperty =
            DependencyProperty.Register("WatchedDataTemplate", typeof (DataTemplate), typeof (Watcher),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Mirrors the ExcludedValue callback with the roles swapped: a new target is compared with
        /// the current ExcludedValue.
        /// </summary>
        public static readonly DependencyProperty WatchedTargetProperty =
            DependencyProperty.Register("WatchedTarget", typeof (object), typeof (Watcher),
                                        new PropertyMetadata(null,
                                                             (DependencyObject o, DependencyPropertyChangedEventArgs e)
                                                             =>
                                                               {
                                                                   var watcher = o as Watcher;
                                                                   if (watcher != null)
                                                                       {
                                                                           // Example: with ExcludedValue null, setting
                                                                           // WatchedTarget to "  " makes the target a blank
                                                                           // string while the excluded value's null string also
                                                                           // counts as blank, so the control collapses.
                                                                           if (watcher.ExcludedValue is string ||
                                                                               watcher.WatchedTarget is string)
                                                                               {
                                                                                   if (
                                                                                       string.IsNullOrWhiteSpace(
                                                                                           e.NewValue?.ToString()))
                                                                                       {
                                                                                           if (
                                                                                               string.IsNullOrWhiteSpace
                                                                                                   (
                                                                                                       watcher.
                                                                                                           ExcludedValue
                                                                                                           ?.ToString())
                                                                                               )
                                                                                               {
                                                                                                   watcher.OnExcludedEnter
                                                                                                       ();
                                                                                                   // Returns for the same reason as in the
                                                                                                   // ExcludedValue callback: blank values that differ
                                                                                                   // as strings must stay hidden.
                                                                                                   return;
                                                                                               }
                                                                                       }
                                                                               }
                                                                           // e.NewValue is used here instead of WatchedTarget.
                                                                           // Both hold the same value inside the callback, and
                                                                           // the comparison is by value through object.Equals.
                                                                           if (Equals(e.NewValue, watcher.ExcludedValue))
                                                                               watcher.OnExcludedEnter();
                                                                           // Example: with ExcludedValue null, setting
                                                                           // WatchedTarget to any non-string object makes
                                                                           // Equals false and the control visible.
                                                                           if (!Equals(e.NewValue, watcher.ExcludedValue))
                                                                               watcher.OnExcludedLeave();
                                                                       }
                                                               }));

        public static readonly DependencyProperty WatcherContainerTemplateProperty =
            DependencyProperty.Register("WatcherContainerTemplate", typeof (ControlTemplate), typeof (Watcher),
                                        new PropertyMetadata(null));


        public Watcher()
        {
            Initialize();
            // WatchedTarget and ExcludedValue both start null, which is the excluded state; no
            // change callback runs while a binding leaves the target null.
            OnExcludedEnter();
        }


        /// <summary>
        /// Loads a dictionary from the pack URI on first access and caches it in the static field,
        /// shared by all Watchers.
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
                                "pack://application:,,,/GarvaVel;component/Controls/WatcherControl/DefaultTemplates.xaml",
                                UriKind.RelativeOrAbsolute)
                        });
            }
        }

        /// <summary>
        /// The wrappers below only call GetValue and SetValue; bindings and styles set the
        /// dependency properties without passing through them, which is why the comparison lives in
        /// the change callbacks.
        /// </summary>
        public ControlTemplate CloseBoxTemplate
        {
            get { return (ControlTemplate) GetValue(CloseBoxTemplateProperty); }
            set { SetValue(CloseBoxTemplateProperty, value); }
        }

        public object ExcludedValue
        {
            get { return GetValue(ExcludedValueProperty); }
            set { SetValue(ExcludedValueProperty, value); }
        }

        public ICommand OnClosedCommand
        {
            get
            {
                // Created once per Watcher on first read, and its parameter is ignored. Executing
                // it copies ExcludedValue into WatchedTarget, and the WatchedTarget callback then
                // finds the two equal and collapses the control. With a two-way binding on
                // WatchedTarget, the value is pushed back to the source; a one-way binding is
                // replaced by the local value.
                return _onClosedCommand ??
                       (_onClosedCommand =
                        new DelegateCommand(parameter => WatchedTarget = ExcludedValue));
            }
        }

        public ControlTemplate ScreenTemplate
        {
            get { return (ControlTemplate) GetValue(ScreenTemplateProperty); }
            set { SetValue(ScreenTemplateProperty, value); }
        }

        public string TargetDescription
        {
            get { return (string) GetValue(TargetDescriptionProperty); }
            set { SetValue(TargetDescriptionProperty, value); }
        }

        public DataTemplate WatchedDataTemplate
        {
            get { return (DataTemplate) GetValue(WatchedDataTemplateProperty); }
            set { SetValue(WatchedDataTemplateProperty, value); }
        }

        public object WatchedTarget
        {
            get { return GetValue(WatchedTargetProperty); }
            set { SetValue(WatchedTargetProperty, value); }
        }

        public ControlTemplate WatcherContainerTemplate
        {
            get { return (ControlTemplate) GetValue(WatcherContainerTemplateProperty); }
            set { SetValue(WatcherContainerTemplateProperty, value); }
        }

        /// <summary>
        /// Collapsed, unlike Hidden, also removes the control from layout, so it takes no space
        /// while excluded.
        /// </summary>
        protected virtual void OnExcludedEnter()
        {
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Visible returns the control to layout; a derived class that overrides either hook
        /// replaces this visibility change unless it calls base.
        /// </summary>
        protected virtual void OnExcludedLeave()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Called from the constructor; each Watcher gets a new dictionary loaded from the Skeleton
        /// pack URI as its Resources, separate from the static one in DefaultTemplates.
        /// </summary>
        private void Initialize()
        {
            Resources = new ResourceDictionary
                            {
                                Source =
                                    new Uri(
                                    "pack://application:,,,/GarvaVel;component/Controls/WatcherControl/Skeleton.xaml",
                                    UriKind.RelativeOrAbsolute)
                            };
        }
    }
}
