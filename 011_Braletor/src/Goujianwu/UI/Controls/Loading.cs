/*
 * Draws a spinning arc while IsLoading is true. Changing IsLoading both requests a redraw, through
 * AffectsRender, and starts or stops an endless rotation of the control's RotateTransform.
 * OnRender draws the arc in Foreground, sized to the smaller side of the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Braletor.Goujianwu.UI.Controls
{
    /// <summary>
    /// Loading spinner: while IsLoading it draws a three-quarter ring in its Foreground and turns it once a
    /// second (MessageIcons builds its loading icons from it).
    /// </summary>
    public class Loading : Control
    {
        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            nameof(IsLoading), typeof(bool), typeof(Loading),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnIsLoadingChanged));

        private readonly RotateTransform _rotation = new RotateTransform();

        public Loading()
        {
            // The rotation pivots on the control's centre, so the ring spins in place instead of
            // swinging round a corner.
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = _rotation;
        }

        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = Math.Min(ActualWidth, ActualHeight);
            if (!IsLoading || size <= 0)
            {
                return;
            }

            // For a 40 by 40 control the thickness is 4 and the radius 18, so the stroke's outer
            // edge just reaches the bounds.
            var thickness = size / 10;
            var radius = (size - thickness) / 2;
            var center = new Point(ActualWidth / 2, ActualHeight / 2);
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                // Starts at the top of the ring and sweeps clockwise the long way round to its
                // left side: top, right, bottom, left, three quarters of a circle.
                context.BeginFigure(new Point(center.X, center.Y - radius), false, false);
                context.ArcTo(new Point(center.X - radius, center.Y), new Size(radius, radius), 0, true,
                    SweepDirection.Clockwise, true, false);
            }
            drawingContext.DrawGeometry(null, new Pen(Foreground, thickness) { StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round }, geometry);
        }

        private static void OnIsLoadingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var loading = (Loading)d;
            // Passing null removes the animation, so the angle falls back to its base value of 0.
            loading._rotation.BeginAnimation(RotateTransform.AngleProperty, (bool)e.NewValue
                ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever }
                : null);
        }
    }
}
