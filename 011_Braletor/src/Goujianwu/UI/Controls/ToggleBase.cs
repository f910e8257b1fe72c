/*
 * Extends ToggleButton with five dependency properties: brushes for the checked and unchecked
 * background, brushes for a bubble in each state, and a bubble scale factor. XAML can set, style
 * or bind each of them per instance. The class adds no behaviour of its own, and each CLR property
 * only wraps GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Braletor.Goujianwu.UI.Controls
{
    public class ToggleBase : ToggleButton
    {
        /// <summary>
        /// The default brush lives in the property metadata, so every ToggleBase that does not set
        /// its own value shares that one brush object.
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundProperty =
            DependencyProperty.Register("CheckedBackground", typeof(Brush),
                typeof(ToggleBase), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(222, 190, 190))));

        public static readonly DependencyProperty BubbleCheckedBackgroundProperty =
            DependencyProperty.Register("BubbleCheckedBackground", typeof(Brush),
                typeof(ToggleBase), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(250, 90, 90))));


        /// <summary>
        /// The default must be the double literal 1.0, because Register checks the default against
        /// typeof(double), and a boxed int 1 would make it throw during type initialisation.
        /// </summary>
        public static readonly DependencyProperty BubbleScaleProperty =
            DependencyProperty.Register("BubbleScale", typeof(double), typeof(ToggleBase), new PropertyMetadata(1.0));

        public static readonly DependencyProperty BubbleUncheckedBackgroundProperty =
            DependencyProperty.Register("BubbleUncheckedBackground", typeof(Brush),
                typeof(ToggleBase), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(153, 153, 153))));

        public static readonly DependencyProperty UncheckedBackgroundProperty =
            DependencyProperty.Register("UncheckedBackground", typeof(Brush),
                typeof(ToggleBase), new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(216, 216, 216))));


        /// <summary>
        /// Bindings, styles and XAML set the registered property directly rather than calling these
        /// wrappers, so logic added to a setter here would not run for them.
        /// </summary>
        public Brush CheckedBackground
        {
            get { return (Brush) GetValue(CheckedBackgroundProperty); }
            set { SetValue(CheckedBackgroundProperty, value); }
        }

        public Brush BubbleCheckedBackground
        {
            get { return (Brush) GetValue(BubbleCheckedBackgroundProperty); }
            set { SetValue(BubbleCheckedBackgroundProperty, value); }
        }

        public double BubbleScale
        {
            get { return (double) GetValue(BubbleScaleProperty); }
            set { SetValue(BubbleScaleProperty, value); }
        }

        public Brush BubbleUncheckedBackground
        {
            get { return (Brush) GetValue(BubbleUncheckedBackgroundProperty); }
            set { SetValue(BubbleUncheckedBackgroundProperty, value); }
        }

        public Brush UncheckedBackground
        {
            get { return (Brush) GetValue(UncheckedBackgroundProperty); }
            set { SetValue(UncheckedBackgroundProperty, value); }
        }
    }
}
