/*
 * Scrolls a ScrollViewer to a fixed offset when a trigger on a FrameworkContentElement fires.
 * Offset, Orientation and ScrollViewer are dependency properties, so XAML can bind them, and
 * Invoke reads all three at the moment the trigger fires.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Braletor.Goujianwu.UI.Actions
{
    public class ScrollToAction : TriggerAction<FrameworkContentElement>
    {
        public static readonly DependencyProperty OffsetProperty = DependencyProperty.Register(
            "Offset", typeof(double), typeof(ScrollToAction), new PropertyMetadata(0.0));

        /// <summary>
        /// Horizontal is the default, so a vertical scroll needs Orientation set explicitly.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(Orientation), typeof(ScrollToAction), new PropertyMetadata(Orientation.Horizontal));

        /// <summary>
        /// The default is null, and while it stays unset, firing the trigger does nothing.
        /// </summary>
        public static readonly DependencyProperty ScrollViewerProperty = DependencyProperty.Register(
            "ScrollViewer", typeof(ScrollViewer), typeof(ScrollToAction), new PropertyMetadata(null));

        public double Offset
        {
            get => (double)GetValue(OffsetProperty);
            set => SetValue(OffsetProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public ScrollViewer ScrollViewer
        {
            get => (ScrollViewer)GetValue(ScrollViewerProperty);
            set => SetValue(ScrollViewerProperty, value);
        }

        /// <summary>
        /// The trigger parameter is ignored. Orientation picks the axis, and the same Offset value
        /// goes to that axis only; for example, Vertical with Offset 120 calls
        /// ScrollToVerticalOffset(120).
        /// </summary>
        protected override void Invoke(object parameter)
        {
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    ScrollViewer?.ScrollToHorizontalOffset(Offset);
                    break;

                case Orientation.Vertical:
                    ScrollViewer?.ScrollToVerticalOffset(Offset);
                    break;
            }
        }
    }
}
