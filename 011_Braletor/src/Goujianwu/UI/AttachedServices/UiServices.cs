/*
 * Attached properties that add behaviour to WPF elements without subclassing them.
 * ScrollViewerService runs a load-more command when a scroll viewer reaches its bottom. It also
 * auto-scrolls while a pressed mouse sits near the top or bottom edge, keeping each viewer's drag
 * state in private attached properties. GuideService opens a GuideWindow over a window and keeps
 * its position, size and state in step. MessageService puts popup-message and notification-bubble
 * adorners on elements' adorner layers. GuideService and MessageService store their linked objects
 * in the elements' Tag properties, and their handlers find them only through Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Braletor.Goujianwu.UI.Controls;
using Braletor.Goujianwu.UI.Views;
using MahApps.Metro.Specialized.Controls;

namespace Braletor.Goujianwu.UI.AttachedServices
{
    /// <summary>
    /// Scroll behaviours for ScrollViewer: load-more at the bottom, and edge auto-scroll while a
    /// mouse button is held.
    /// </summary>
    internal class ScrollViewerService
    {
        /// <summary>
        /// Per-viewer flag, set while a mouse button that went down outside a scroll bar is held;
        /// dropping it to false sets ScrollSpeed to 0, which ends the auto-scroll chain.
        /// </summary>
        private static readonly DependencyProperty IsMouseDownProperty =
            DependencyProperty.RegisterAttached("IsMouseDown", typeof(bool), typeof(ScrollViewerService)
                , new PropertyMetadata(false,
                    (o, e) =>
                    {
                        if (o is ScrollViewer viewer)
                            if ((bool)e.NewValue == false)
                                SetScrollSpeed(viewer, 0);
                    }));

        /// <summary>
        /// Set on a ScrollViewer, it hooks ScrollChanged directly. Set on any other
        /// FrameworkElement, it waits for the first SizeChanged and then forwards itself to an
        /// inner ScrollViewer. Values that are not commands are ignored, and clearing the property
        /// does not unhook anything.
        /// </summary>
        internal static readonly DependencyProperty LoadMoreCommandProperty =
            DependencyProperty.RegisterAttached("LoadMoreCommand", typeof(ICommand),
                typeof(ScrollViewerService),
                new PropertyMetadata(null, (o, e) =>
                {
                    if (!(e.NewValue is ICommand)) return;

                    if (o is ScrollViewer viewer)
                        ApplyCommand(viewer);
                    else if (o is FrameworkElement element)
                        element.SizeChanged += Element_SizeChanged;
                }));

        /// <summary>
        /// Auto-scroll step per ScrollChanged. Each change of value scrolls once by the new value
        /// here; Viewer_ScrollChanged_ToMousePosition then adds it again after every scroll, so a
        /// non-zero speed keeps scrolling until the offset stops changing or the speed returns to
        /// 0.
        /// </summary>
        private static readonly DependencyProperty ScrollSpeedProperty =
            DependencyProperty.RegisterAttached("ScrollSpeed", typeof(double), typeof(ScrollViewerService),
                new PropertyMetadata(0.0, (o, e) =>
                {
                    if (o is ScrollViewer viewer)
                        viewer.ScrollToVerticalOffset(viewer.VerticalOffset + (double)e.NewValue);
                }));

        /// <summary>
        /// Turns edge auto-scroll on or off by adding or removing the same four static handlers, so
        /// removal detaches exactly what was added.
        /// </summary>
        internal static readonly DependencyProperty ScrollToMousePositionProperty =
            DependencyProperty.RegisterAttached("ScrollToMousePosition", typeof(bool), typeof(ScrollViewerService),
                new PropertyMetadata(false, (o, e) =>
                {
                    if (o is ScrollViewer viewer)
                        if (e.NewValue is bool && (bool)e.NewValue)
                        {
                            viewer.PreviewMouseDown += Viewer_PreviewMouseLeftButtonDown;
                            viewer.PreviewMouseUp += Viewer_PreviewMouseLeftButtonUp;
                            viewer.PreviewMouseMove += Viewer_PreviewMouseMove;
                            viewer.ScrollChanged += Viewer_ScrollChanged_ToMousePosition;
                        }
                        else
                        {
                            viewer.PreviewMouseDown -= Viewer_PreviewMouseLeftButtonDown;
                            viewer.PreviewMouseUp -= Viewer_PreviewMouseLeftButtonUp;
                            viewer.PreviewMouseMove -= Viewer_PreviewMouseMove;
                            viewer.ScrollChanged -= Viewer_ScrollChanged_ToMousePosition;
                        }
                }));

        /// <summary>
        /// Height in device-independent units of the bands at the top and bottom of the viewer
        /// where a held mouse starts auto-scrolling.
        /// </summary>
        private static double Tolerance { get; } = 30;

        private static bool GetIsMouseDown(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseDownProperty);
        }

        private static void SetIsMouseDown(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseDownProperty, value);
        }

        internal static ICommand GetLoadMoreCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(LoadMoreCommandProperty);
        }

        internal static void SetLoadMoreCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(LoadMoreCommandProperty, value);
        }

        private static double GetScrollSpeed(DependencyObject obj)
        {
            return (double)obj.GetValue(ScrollSpeedProperty);
        }

        private static void SetScrollSpeed(DependencyObject obj, double value)
        {
            obj.SetValue(ScrollSpeedProperty, value);
        }

        internal static bool GetScrollToMousePosition(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollToMousePositionProperty);
        }

        internal static void SetScrollToMousePosition(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollToMousePositionProperty, value);
        }

        /// <summary>
        /// Removing before adding keeps a single subscription when the command is set on the same
        /// viewer more than once.
        /// </summary>
        private static void ApplyCommand(ScrollViewer viewer)
        {
            viewer.ScrollChanged -= Viewer_ScrollChanged;
            viewer.ScrollChanged += Viewer_ScrollChanged;
        }

        /// <summary>
        /// Unhooks itself first, so the forwarding is attempted only on the element's first size
        /// change.
        /// </summary>
        private static void Element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!(sender is FrameworkElement element))
                return;
            element.SizeChanged -= Element_SizeChanged;
            // Only the first ScrollViewer that FindChildren returns gets the command; if none is
            // found nothing is forwarded, and with the handler gone no later attempt is made.
            var viewers = element.FindChildren<ScrollViewer>(true)?.ToArray();
            if (viewers != null && viewers.Any())
                SetLoadMoreCommand(viewers.First(), GetLoadMoreCommand(element));
        }

        /// <summary>
        /// Hooked to PreviewMouseDown, so any mouse button arms the drag; the move handler then
        /// requires the left button to be down.
        /// </summary>
        private static void Viewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ScrollViewer viewer))
                return;
            // Presses on a scroll bar are left to the bar and never start edge scrolling.
            if (e.OriginalSource is ScrollBar)
                return;
            SetIsMouseDown(viewer, true);
        }

        private static void Viewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ScrollViewer viewer))
                return;
            SetIsMouseDown(viewer, false);
        }

        private static void Viewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!(sender is ScrollViewer viewer) || GetIsMouseDown(viewer) == false)
                return;
            // If the up event was missed, a move with the left button already released clears the
            // flag, which also sets the speed to 0.
            if (e.LeftButton == MouseButtonState.Released)
            {
                SetIsMouseDown(viewer, false);
                return;
            }

            var position = e.GetPosition(viewer);
            // Inside the middle band, from Tolerance below the top to Tolerance above the bottom,
            // scrolling stops.
            if (position.Y >= Tolerance && position.Y <= viewer.ActualHeight - Tolerance)
            {
                SetScrollSpeed(viewer, 0);
                return;
            }

            // Distance into the edge band, positive at the bottom and negative at the top. With
            // ActualHeight 400, Y = 390 gives 390 - 400 + 30 = 20 (down), and Y = 10 gives 10 - 30
            // = -20 (up).
            var deltaY = position.Y > viewer.ActualHeight - Tolerance
                ? position.Y - viewer.ActualHeight + Tolerance
                : position.Y - Tolerance;


            // Scales the distance by 0.01, so 20 units into the bottom band scrolls 0.2 per step,
            // and the speed grows toward the edge.
            SetScrollSpeed(viewer, deltaY * 1e-2);
        }

        /// <summary>
        /// Load-more check. It runs the command with a null parameter only when the scroll moved
        /// down and the offset has reached ScrollableHeight. Speed-driven auto-scroll also raises
        /// ScrollChanged, so reaching the bottom that way runs the command too.
        /// </summary>
        private static void Viewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (!(sender is ScrollViewer viewer))
                return;
            // Upward moves, and changes below 1e-6 such as extent or viewport changes with no
            // offset movement, do not trigger loading.
            if (e.VerticalChange < 1e-6)
                return;
            // Still above the bottom: with ScrollableHeight 500, an offset of 480 returns here and
            // an offset of 500 goes on.
            if (viewer.ScrollableHeight > viewer.VerticalOffset)
                return;
            var command = GetLoadMoreCommand(viewer);
            if (command?.CanExecute(null) == true)
                command.Execute(null);
        }

        private static void Viewer_ScrollChanged_ToMousePosition(object sender, ScrollChangedEventArgs e)
        {
            if (!(sender is ScrollViewer viewer))
                return;
            // Each scroll adds the current speed again and raises another ScrollChanged. This
            // continues until the offset is clamped at an end or the speed is 0; then the offset
            // no longer changes and the chain stops.
            viewer.ScrollToVerticalOffset(viewer.VerticalOffset + GetScrollSpeed(viewer));
        }
    }

    /// <summary>
    /// Overlays a GuideWindow on a window while ShowGuide is true, passes it the window's
    /// FocusRectangle and keeps it aligned with the window.
    /// </summary>
    public class GuideService
    {
        public static readonly DependencyProperty ShowGuideProperty =
            DependencyProperty.RegisterAttached("ShowGuide", typeof(bool), typeof(GuideService)
                , new PropertyMetadata(false,
                    (o, e) =>
                    {
                        if (!(o is Window window))
                            return;

                        if ((bool)e.NewValue)
                        {
                            // The guide starts with the window's current bounds and
                            // FocusRectangle. Its Tag points back to the window and the window's
                            // Tag points to the guide, which is how every handler below finds its
                            // partner.
                            var guide = new GuideWindow
                            {
                                Height = window.ActualHeight,
                                Width = window.ActualWidth,
                                Left = window.Left,
                                Top = window.Top,
                                Tag = window,
                                FocusRectangle = GetFocusRectangle(window)
                            };
                            window.Tag = guide;

                            // These handlers copy the window's position, size and window state
                            // onto the guide as they change.
                            window.LocationChanged += Window_LocationChanged;
                            window.SizeChanged += Window_OnSizeChanged;
                            window.StateChanged += Window_StateChanged;
                            guide.Closing += Guide_Closing;
                            // The guide is shown from ContentRendered, not here, so it appears
                            // only after the window has rendered its content.
                            window.ContentRendered += Window_ContentRendered;
                        }
                        else
                        {
                            // Turning the guide off closes the guide found through Tag, and
                            // Guide_Closing then detaches the move and resize handlers. The
                            // window's Tag still refers to the closed guide.
                            if (!(window.Tag is Window guide))
                                return;

                            guide.Close();
                        }
                    }));

        /// <summary>
        /// Before a guide exists, the value is only stored and is read when ShowGuide creates one;
        /// afterwards each change is pushed to the live guide found in Tag.
        /// </summary>
        public static readonly DependencyProperty FocusRectangleProperty =
            DependencyProperty.RegisterAttached("FocusRectangle", typeof(Rect), typeof(GuideService)
                , new PropertyMetadata(Rect.Empty,
                    (o, e) =>
                    {
                        if (!(o is Window win))
                            return;
                        if (!(win.Tag is GuideWindow guide))
                            return;
                        guide.FocusRectangle = (Rect)e.NewValue;
                    }));

        public static Rect GetFocusRectangle(DependencyObject obj)
        {
            return (Rect)obj.GetValue(FocusRectangleProperty);
        }

        public static void SetFocusRectangle(DependencyObject obj, Rect value)
        {
            obj.SetValue(FocusRectangleProperty, value);
        }

        public static bool GetShowGuide(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowGuideProperty);
        }

        public static void SetShowGuide(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowGuideProperty, value);
        }

        /// <summary>
        /// The sender is the guide, whose Tag is the window; unhooking that window's move and
        /// resize handlers stops updates to a closed guide.
        /// </summary>
        private static void Guide_Closing(object sender, CancelEventArgs e)
        {
            if (!(sender is Window window))
                return;
            if (!(window.Tag is Window control))
                return;

            control.LocationChanged -= Window_LocationChanged;
            control.SizeChanged -= Window_OnSizeChanged;
        }

        private static void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!(sender is Window window))
                return;
            if (!(window.Tag is Window control))
                return;

            // Owner is set after Show; as the owner, the window keeps the guide above it and
            // minimises it along with itself.
            control.Show();
            control.Owner = window;
        }

        /// <summary>
        /// Copies Left and Top so the overlay stays over the window while it moves.
        /// </summary>
        private static void Window_LocationChanged(object sender, EventArgs e)
        {
            if (!(sender is Window window))
                return;
            if (!(window.Tag is Window control))
                return;

            control.Left = window.Left;
            control.Top = window.Top;
        }

        private static void Window_OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
        {
            if (!(sender is Window window))
                return;
            if (!(window.Tag is Window control))
                return;

            control.Height = window.ActualHeight;
            control.Width = window.ActualWidth;
        }

        /// <summary>
        /// Mirrors minimise, maximise and restore onto the guide.
        /// </summary>
        private static void Window_StateChanged(object sender, EventArgs e)
        {
            if (!(sender is Window window))
                return;
            if (!(window.Tag is Window control))
                return;

            control.WindowState = window.WindowState;
        }
    }

    /// <summary>
    /// Adds message adorners to elements: a popup-message view on container elements, and a
    /// notification bubble whose colour can be set.
    /// </summary>
    public class MessageService
    {
        /// <summary>
        /// Setting true waits for Loaded before adding the popup view. A target that is not a
        /// FrameworkElement fails the cast, and the error is only logged. Setting false does
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty IsMessageContainerProperty =
            DependencyProperty.RegisterAttached("IsMessageContainer", typeof(bool), typeof(MessageService)
                , new PropertyMetadata(false,
                    (o, e) =>
                    {
                        try
                        {
                            if ((bool)e.NewValue)
                                ((FrameworkElement)o).Loaded += Element_Loaded;
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex.ToString());
                        }
                    }));

        /// <summary>
        /// True adds a bubble adorner, either now or on Loaded; false removes the adorner held in
        /// Tag but leaves the reference in Tag.
        /// </summary>
        public static readonly DependencyProperty ShowMessageBubbleProperty =
            DependencyProperty.RegisterAttached("ShowMessageBubble", typeof(bool), typeof(MessageService)
                , new PropertyMetadata(false, (sender, args) =>
                {
                    var element = (FrameworkElement)sender;
                    if ((bool)args.NewValue)
                    {
                        Action<FrameworkElement> addAdorner = (e) =>
                        {
                            var layer = AdornerLayer.GetAdornerLayer(e);
                            // An adorner left in Tag by an earlier call is removed first, so
                            // repeated calls replace the bubble instead of stacking them.
                            if (e.Tag is Adorner oldAdorner)
                                layer.Remove(oldAdorner);
                            // The flag applies to the whole adorner layer, not only to this
                            // adorner.
                            layer.IsHitTestVisible = true;
                            var bubble = new NotificationBubble
                            {
                                Foreground = GetMessageBubbleColor(e)
                            };
                            var adorner = new ControlAdorner(e) {Child = bubble};
                            layer.Add(adorner);
                            // Tag holds the adorner so that later removal and MessageBubbleColor
                            // changes can reach it.
                            e.Tag = adorner;
                        };

                        // Elements not yet loaded get the bubble on each Loaded while it is still
                        // enabled; addAdorner first removes the bubble of an earlier load.
                        if (!element.IsLoaded)
                            element.Loaded += ((o, e) =>
                            {
                                if (GetShowMessageBubble(element))
                                    addAdorner(element);
                            });
                        else
                            addAdorner(element);
                    }
                    else
                    {
                        // Removal needs both an adorner layer and an adorner in Tag; otherwise
                        // nothing happens.
                        var layer = AdornerLayer.GetAdornerLayer(element);
                        if (layer != null && element.Tag is Adorner existAdorner)
                            layer.Remove(existAdorner);
                    }
                }));

        /// <summary>
        /// Defaults to black. A change reaches a bubble already shown through the ControlAdorner in
        /// Tag; otherwise the value is read when a bubble is created.
        /// </summary>
        public static readonly DependencyProperty MessageBubbleColorProperty =
            DependencyProperty.RegisterAttached("MessageBubbleColor", typeof(Brush), typeof(MessageService)
                , new PropertyMetadata(Brushes.Black, (o, e) =>
                {
                    if (!(o is FrameworkElement element))
                        return;

                    if (!(element.Tag is ControlAdorner adorner))
                        return;

                    adorner.Child.Foreground = (Brush)e.NewValue;
                }));

        public static bool GetIsMessageContainer(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMessageContainerProperty);
        }

        public static void SetIsMessageContainer(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMessageContainerProperty, value);
        }

        public static Brush GetMessageBubbleColor(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MessageBubbleColorProperty);
        }

        public static void SetMessageBubbleColor(DependencyObject obj, Brush value)
        {
            obj.SetValue(MessageBubbleColorProperty, value);
        }

        public static bool GetShowMessageBubble(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowMessageBubbleProperty);
        }

        public static void SetShowMessageBubble(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowMessageBubbleProperty, value);
        }

        /// <summary>
        /// Adds the popup-message view once. The handler detaches itself after the first Loaded
        /// whether or not a layer was found, so an element with no adorner layer never gets the
        /// view.
        /// </summary>
        private static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var layer = AdornerLayer.GetAdornerLayer(element);
            if (layer != null)
            {
                // With hit testing off for the whole layer, clicks pass through the overlay to the
                // elements beneath.
                layer.IsHitTestVisible = false;
                var adorner = new ControlAdorner(element)
                    {Child = new Views.PopupMessageView()};
                layer.Add(adorner);
            }

            element.Loaded -= Element_Loaded;
        }

        /// <summary>
        /// Logs errors caught in the IsMessageContainer callback.
        /// </summary>
        private static Braletor.Goujianwu.Tools.Logger.Interfaces.ILog Logger { get; } = Braletor.Goujianwu.Tools.Logger.LogManager.Manager.GetLogger<MessageService>();
    }
}
