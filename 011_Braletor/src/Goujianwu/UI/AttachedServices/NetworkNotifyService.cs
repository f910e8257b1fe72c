/*
 * Attached flag that overlays a NetworkNotifyView on an element once it has loaded. Setting the
 * flag to true hooks the element's Loaded event. On load, the handler wraps the view in a
 * ControlAdorner on the element's adorner layer and then unhooks itself, so the overlay is added a
 * single time per hook.
 */
namespace Braletor.Goujianwu.UI.AttachedServices
{
    using Controls;
    using System.Windows;
    using System.Windows.Documents;
    using Views;
    using Tools.Logger;
    using Tools.Logger.Interfaces;
    using System;

    public class NetworkNotifyService
    {
        public static readonly DependencyProperty ShouldNotifyNetworkProperty = DependencyProperty.RegisterAttached(
            "ShouldNotifyNetwork",
            typeof(bool),
            typeof(NetworkNotifyService),
            new PropertyMetadata(false, (o, e) =>
            {
                try
                {
                    // Setting the flag back to false neither removes the handler nor any adorner
                    // already added. If the target is not a FrameworkElement, the failed cast is
                    // caught and logged.
                    if ((bool)e.NewValue)
                        ((FrameworkElement)o).Loaded += Element_Loaded;
                }
                catch (Exception ex) { Logger.Error(ex.ToString()); }
            }));
        /// <summary>
        /// The logger is obtained for MessageService's type, not this one.
        /// </summary>
        private static ILog Logger { get; } = LogManager.Manager.GetLogger<MessageService>();

        public static bool GetShouldNotifyNetwork(DependencyObject element)
        {
            return (bool)element.GetValue(ShouldNotifyNetworkProperty);
        }

        public static void SetShouldNotifyNetwork(DependencyObject element, bool value)
        {
            element.SetValue(ShouldNotifyNetworkProperty, value);
        }

        static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            // GetAdornerLayer returns null when no adorner layer is above the element. In that
            // case nothing is shown, but the handler is still removed below.
            var layer = AdornerLayer.GetAdornerLayer(element);
            if (layer != null)
            {
                // The layer is made hit-testable so that the adorned view can receive mouse input.
                layer.IsHitTestVisible = true;
                layer.Add(new ControlAdorner(element) { Child = new NetworkNotifyView() });
            }
            element.Loaded -= Element_Loaded;
        }
    }
}
