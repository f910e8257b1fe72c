/*
 * Shows one notification in a window that sits at the bottom of the primary screen and leaves by
 * sliding right while fading out. After the content renders, the window sets its top edge so its
 * bottom meets either the screen edge or the working area edge. Navigating the inner view calls
 * Close, which leads into the same exit path as any other close. The closing handler removes
 * itself and cancels the first close, plays the animations, and then closes again; with no handler
 * left, that second close goes through.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.Animation;
using Braletor.Goujianwu.Core.Entities.Misc;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels;
using System;
using Braletor.Goujianwu.Core;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    ///     NotificationWindow.xaml 的交互逻辑
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class NotificationWindow : IView
    {
        public NotificationWindow(NotificationEntity notification)
        {
            Notification = notification;
            InitializeComponent();
        }

        public NotificationEntity Notification { get; }

        private void NotificationView_OnNavigated(object sender, EventArgs e)
        {
            Close();
        }

        private void NotificationWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // The handler is detached before it cancels, so the Close called when the slide
            // finishes is not cancelled again; without this the window would animate and cancel
            // forever.
            Closing -= NotificationWindow_OnClosing;
            e.Cancel = true;
            // Moving Left to the working area width pushes the window past the right edge of the
            // primary screen in 600 ms, the same time the fade takes.
            var animation = new DoubleAnimation(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width, TimeSpan.FromMilliseconds(600))
            {
                BeginTime = TimeSpan.Zero,
                EasingFunction = new QuinticEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            var fadeOutAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(600))
            {
                BeginTime = TimeSpan.Zero,
                EasingFunction = new QuinticEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };
            // Only the slide's completion closes the window, so the fade, started at the same
            // moment with the same length, finishes along with it.
            animation.Completed += (s, _) => Close();
            BeginAnimation(OpacityProperty, fadeOutAnimation);
            BeginAnimation(LeftProperty, animation);
        }

        private void NotificationWindow_OnContentRendered(object sender, EventArgs e)
        {
            // A working area that starts below zero-top means the taskbar is at the top, so the
            // full screen height is used; otherwise the working area height keeps the window above
            // a bottom taskbar, e.g. 1040 - 200 gives Top 840.
            if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top > 0)
            {
                Top = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height-ActualHeight;

            }
            else
            {
                Top = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - ActualHeight;

            }
        }
    }
}
