/*
 * Shows one notification in its own window, placed against the bottom of the primary screen once
 * rendered and slid off to the right when closed. Every close request, including the one made
 * after navigation, goes through the closing handler. That handler cancels the first attempt,
 * plays a fade-and-slide animation and then closes for real.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Braletor.JalneBex.Goujianwu.Core.Entities.Misc;
using Braletor.JalneBex.Goujianwu.Core.Enums;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.ViewModels;
using MahApps.Metro.Controls;
using IView = Braletor.JalneBex.Goujianwu.UI.Interfaces.IView;
using Rect = System.Windows.Rect;

namespace Braletor.JalneBex.Goujianwu.UI.Views
{
	/// <summary>
	/// NotificationWindow.xaml 的交互逻辑
	/// </summary>
	public partial class NotificationWindow : BaseWindow, IView, IComponentConnector
	{
		public NotificationWindow(NotificationEntity notification)
		{
			Notification = notification;
			InitializeComponent();
		}

		public NotificationEntity Notification { get; }

		private void NotificationWindow_OnClosing(object sender, CancelEventArgs e)
		{
			// Unsubscribing first lets the Close call at the end of the animation go through,
			// instead of being cancelled and animated again.
			Closing -= NotificationWindow_OnClosing;
			e.Cancel = true;

			var animateLeft = new DoubleAnimation(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width,
				TimeSpan.FromMilliseconds(600))
			{
				BeginTime = TimeSpan.Zero,
				EasingFunction = new QuinticEase
				{
					EasingMode = EasingMode.EaseInOut
				}
			};


			var opcaity = new DoubleAnimation(0, TimeSpan.FromMilliseconds(600))
			{
				BeginTime = TimeSpan.Zero,
				EasingFunction = new QuinticEase
				{
					EasingMode = EasingMode.EaseInOut
				}
			};

			animateLeft.Completed += (s, _) => Close();
			BeginAnimation(OpacityProperty, opcaity);
			BeginAnimation(LeftProperty, animateLeft);
		}

		private void NotificationView_OnNavigated(object sender, EventArgs e)
		{
			Close();
		}

		private void NotificationWindow_OnContentRendered(object sender, EventArgs e)
		{
			// A positive working-area top means space is reserved at the top, so the bottom edge
			// comes from the full screen height. For example, bounds of 1080 and an ActualHeight
			// of 200 give a Top of 880; otherwise a working height of 1040 gives 840.
			if (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Top > 0)
			{
				Top = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - ActualHeight;
				return;
			}
			Top = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - ActualHeight;
		}
	}
}
