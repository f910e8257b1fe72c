/*
 * A user control for a guide overlay: callers set FocusRectangle and a DismissCommand, and the
 * control works out where the guide image goes and a rectangle covering itself. Setting
 * FocusRectangle runs a callback that places the image's right edge on the focus rectangle's right
 * edge and the image's top on the focus rectangle's bottom. The covered area is kept in
 * MaximumRectangle by the Loaded and SizeChanged handlers that the constructor hooks up.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Views
{
    public class CustomGuideView : UserControl
    {
        /// <summary>
        /// Stored for binding only; nothing in this class invokes the command.
        /// </summary>
        public static readonly DependencyProperty DismissCommandProperty =
            DependencyProperty.Register("DismissCommand", typeof(ICommand), typeof(CustomGuideView));
        /// <summary>
        /// Defaults to Rect.Empty, and the callback runs only when the value changes, so the image
        /// position keeps its default until a rectangle is set.
        /// </summary>
        public static readonly DependencyProperty FocusRectangleProperty = DependencyProperty.Register(
            "FocusRectangle", typeof(Rect), typeof(CustomGuideView),
            new PropertyMetadata(Rect.Empty, (o, e) =>
            {
                // The callback is static, so it has to get the instance back from the sender.
                if (!(o is CustomGuideView view))
                {
                    return;
                }

                Rect focusRect = (Rect) e.NewValue;
                // For a focus rectangle whose Right is 300 and a guide_upload image 120 wide,
                // ImageLeft is 180, so the image ends flush with the rectangle's right edge.
                view.ImageLeft = focusRect.Right - Properties.Resources.guide_upload.Width;
                view.ImageTop = focusRect.Bottom;
            }));

        /// <summary>
        /// ImageLeft, ImageTop and MaximumRectangle are computed here only; their setters are
        /// private and their properties are not exposed for outside binding.
        /// </summary>
        private static readonly DependencyProperty ImageLeftProperty =
            DependencyProperty.Register("ImageLeft", typeof(double), typeof(CustomGuideView));

        private static readonly DependencyProperty ImageTopProperty =
            DependencyProperty.Register("ImageTop", typeof(double), typeof(CustomGuideView));

        private static readonly DependencyProperty MaximumRectangleProperty =
            DependencyProperty.Register("MaximumRectangle", typeof(Rect), typeof(CustomGuideView));

        public CustomGuideView()
        {
            Loaded += GuideView_Loaded;
            SizeChanged += GuideView_SizeChanged;
        }

        public ICommand DismissCommand
        {
            get => (ICommand) GetValue(DismissCommandProperty);
            set => SetValue(DismissCommandProperty, value);
        }

        public Rect FocusRectangle
        {
            get => (Rect) GetValue(FocusRectangleProperty);
            set => SetValue(FocusRectangleProperty, value);
        }

        public double ImageLeft
        {
            get => (double) GetValue(ImageLeftProperty);
            private set => SetValue(ImageLeftProperty, value);
        }

        public double ImageTop
        {
            get => (double) GetValue(ImageTopProperty);
            private set => SetValue(ImageTopProperty, value);
        }

        public Rect MaximumRectangle
        {
            get => (Rect) GetValue(MaximumRectangleProperty);
            private set => SetValue(MaximumRectangleProperty, value);
        }

        /// <summary>
        /// MaximumRectangle always covers the whole control from the origin, refreshed on load and
        /// on every resize so it tracks the current size.
        /// </summary>
        private void GuideView_Loaded(object sender, RoutedEventArgs e)
        {
            MaximumRectangle = new Rect(new Point(0, 0), new Size(ActualWidth, ActualHeight));
        }

        private void GuideView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            MaximumRectangle = new Rect(new Point(0, 0), new Size(ActualWidth, ActualHeight));
        }
    }
}
