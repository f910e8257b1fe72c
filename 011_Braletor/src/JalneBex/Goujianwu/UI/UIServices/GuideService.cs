/*
 * Overlays a GuideWindow on a Window while ShowGuide is true. The window and the guide point at
 * each other through their Tag properties, which every handler reads, so the window's Tag must be
 * left alone while a guide exists. Handlers keep the guide on the window's position, size and
 * state. Setting ShowGuide false closes the guide, and its Closing handler detaches the position
 * and size handlers. A FocusRectangle set on the window is passed on to the guide.
 */
using System;
using System.Windows;
using Braletor.JalneBex.Goujianwu.UI.Views;

namespace Braletor.JalneBex.Goujianwu.UI.UIServices
{
	public class GuideService
	{
		public static readonly DependencyProperty ShowGuideProperty =
			DependencyProperty.RegisterAttached("ShowGuide", typeof(bool), typeof(GuideService), new PropertyMetadata(false,
				(o, e) =>
				{
					var win = o as Window;
					if (win == null)
					{
						return;
					}
					if ((bool)e.NewValue)
					{
						// Before layout, ActualHeight and ActualWidth are 0, and the SizeChanged
						// handler resizes the guide later. A FocusRectangle set earlier is copied
						// here.
						var guide = new GuideWindow { Height = win.ActualHeight, Width = win.ActualWidth, Left = win.Left, Top = win.Top, Tag = win, FocusRectangle = GetFocusRectangle(win) };
						win.Tag = guide;
						win.LocationChanged += Window_LocationChanged;
						win.SizeChanged += Window_OnSizeChanged;
						win.StateChanged += Window_StateChanged;
						guide.Closing += Guide_Closing;
						// A loaded window may already have rendered, so the guide is shown now.
						// Otherwise it waits for ContentRendered.
						if (win.IsLoaded)
						{
							Window_ContentRendered(win, EventArgs.Empty);
						}
						else
						{
							win.ContentRendered += Window_ContentRendered;
						}
					}
					else
					{
						// Close raises Closing, which unhooks the window handlers.
						var guide = win.Tag as Window;
						guide?.Close();
					}
				}));

		private static void Guide_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var guide = sender as Window;
			if (guide == null)
			{
				return;
			}
			var win = guide.Tag as Window;
			if (win == null)
			{
				return;
			}
			win.LocationChanged -= Window_LocationChanged;
			win.SizeChanged -= Window_OnSizeChanged;
		}

		private static void Window_ContentRendered(object sender, EventArgs e)
		{
			var win = sender as Window;
			if (win == null)
			{
				return;
			}
			var guide = win.Tag as Window;
			if (guide == null)
			{
				return;
			}
			guide.Show();
			// Owner is set after Show, which makes the guide an owned window that stays above the
			// window.
			guide.Owner = win;
		}

		private static void Window_LocationChanged(object sender, EventArgs e)
		{
			var win = sender as Window;
			if (win == null)
			{
				return;
			}
			var guide = win.Tag as Window;
			if (guide == null)
			{
				return;
			}
			guide.Left = win.Left;
			guide.Top = win.Top;
		}

		private static void Window_OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			var win = sender as Window;
			if (win == null)
			{
				return;
			}
			var guide = win.Tag as Window;
			if (guide == null)
			{
				return;
			}
			guide.Height = win.ActualHeight;
			guide.Width = win.ActualWidth;
		}

		private static void Window_StateChanged(object sender, EventArgs e)
		{
			var win = sender as Window;
			if (win == null)
			{
				return;
			}
			var guide = win.Tag as Window;
			if (guide == null)
			{
				return;
			}
			// Minimizing or maximizing the window does the same to the guide.
			guide.WindowState = win.WindowState;
		}

		public static readonly DependencyProperty FocusRectangleProperty =
			DependencyProperty.RegisterAttached("FocusRectangle", typeof(Rect), typeof(GuideService), new PropertyMetadata(Rect.Empty,
				(o, e) =>
				{
					var win = o as Window;
					if (win == null)
					{
						return;
					}
					// With no guide yet, the value simply stays on the window and is copied when a
					// guide is created.
					var guide = win.Tag as GuideWindow;
					if (guide == null)
					{
						return;
					}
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
	}
}
