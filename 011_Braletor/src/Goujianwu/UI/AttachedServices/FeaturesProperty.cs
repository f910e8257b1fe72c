/*
 * Attached properties that report clicks on a UI element to an IFeaturesService. Setting a
 * non-blank FeatureKey subscribes the element's PreviewMouseUp to a shared static handler. On each
 * mouse-up, that handler reads both attached values back from the element and calls VisitFeature
 * with the key. The service is looked up at click time, so it can be attached before or after the
 * key, and a click with either one missing is ignored.
 */
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.AttachedServices
{
    class FeaturesProperty
    {
        public static readonly DependencyProperty FeatureKeyProperty = DependencyProperty.RegisterAttached(
            "FeatureKey", typeof(string), typeof(FeaturesProperty), new PropertyMetadata((o, e) =>
            {
                // Only UIElements are wired up. A null, empty or whitespace key unsubscribes the
                // handler instead.
                if (o is UIElement element)
                    if (e.NewValue is string key && !string.IsNullOrWhiteSpace(key))
                        element.PreviewMouseUp += Element_MouseUp;
                    else
                        element.PreviewMouseUp -= Element_MouseUp;
            }));


        public static readonly DependencyProperty FeaturesServiceProperty = DependencyProperty.RegisterAttached(
            "FeaturesService", typeof(IFeaturesService), typeof(FeaturesProperty));

        public static string GetFeatureKey(DependencyObject obj) => (string)obj.GetValue(FeatureKeyProperty);

        public static void SetFeatureKey(DependencyObject obj, string value) => obj.SetValue(FeatureKeyProperty, value);

        public static IFeaturesService GetFeaturesService(DependencyObject obj) => (IFeaturesService)obj.GetValue(FeaturesServiceProperty);

        public static void SetFeaturesService(DependencyObject obj, IFeaturesService value) => obj.SetValue(FeaturesServiceProperty, value);

        private static void Element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The service is looked up on the clicked element itself, so the FeaturesService value
            // must be set on the same element, or must reach it through property inheritance.
            if (sender is DependencyObject d)
            {
                var service = GetFeaturesService(d);
                var key = GetFeatureKey(d);

                if (service != null && !string.IsNullOrWhiteSpace(key))
                    service.VisitFeature(key);
            }
        }
    }
}
