/*
 * Defines two WPF attached properties, each with static get and set accessors. ShowGuide only acts
 * when the element sits inside a window. FocusRectangle passes each new rectangle to a GuideView
 * reached through the element's Tag, which must hold a ControlAdorner whose Child is that view.
 */
using Braletor.JalneBex.Goujianwu.UI.Adorners;
using Braletor.JalneBex.Goujianwu.UI.Views;
using System.Windows;

namespace Braletor.JalneBex.Goujianwu.UI.UIServices
{
    public class GuideService1
    {
        public static bool GetShowGuide(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowGuideProperty);
        }

        public static void SetShowGuide(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowGuideProperty, value);
        }

        public static Rect GetFocusRectangle(DependencyObject obj)
        {
            return (Rect)obj.GetValue(FocusRectangleProperty);
        }

        public static void SetFocusRectangle(DependencyObject obj, Rect value)
        {
            obj.SetValue(FocusRectangleProperty, value);
        }

        public static readonly DependencyProperty ShowGuideProperty =
            DependencyProperty.RegisterAttached(
                "ShowGuide",
                typeof(bool),
                typeof(GuideService),
                new PropertyMetadata(false, (sender, args) =>
                {
                    // The direct cast throws InvalidCastException if ShowGuide is set on an
                    // element that is not a FrameworkElement.
                    var win = Window.GetWindow((FrameworkElement)sender);
                    if (win == null) return;

                    new GuideWindow();
                }));

        public static readonly DependencyProperty FocusRectangleProperty =
            DependencyProperty.RegisterAttached("FocusRectangle",
                typeof(Rect),
                typeof(GuideService),
                new PropertyMetadata(Rect.Empty, (o, e) =>
                {
                    // Each check below returns quietly on a mismatch. WPF does not re-fire the
                    // callback for an equal value, so an adorner attached later misses the
                    // rectangle until it changes.
                    var element = o as FrameworkElement;
                    if (element == null) return;
                    var adorner = element.Tag as ControlAdorner;
                    if (adorner == null) return;
                    var guide = adorner.Child as GuideView;
                    if (guide == null) return;
                    guide.FocusRectangle = (Rect)e.NewValue;
                })
            );
    }
}
