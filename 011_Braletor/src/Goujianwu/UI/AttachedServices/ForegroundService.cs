/*
 * Pushes a brush onto the TextBlocks that TreeHelper finds under an element. Setting Foreground
 * writes the brush to each such TextBlock whose SetForeground flag is true, both at once and again
 * when the element loads. Setting SetForeground on a container copies that flag down to its
 * TextBlocks. The Active, Disabled and Normal brushes are only stored here.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MahApps.Metro.Specialized.Controls;

namespace Braletor.Goujianwu.UI.AttachedServices
{
	public static class ForegroundService
	{
		/// <summary>
		/// The default is Transparent. The callback runs only when the value changes, and the owner
		/// must be a FrameworkElement or the cast throws.
		/// </summary>
		public static readonly DependencyProperty ForegroundProperty =
			DependencyProperty.RegisterAttached("Foreground", typeof(Brush), typeof(ForegroundService), new PropertyMetadata(
				Brushes.Transparent,
				(o, e) =>
				{
					var element = (FrameworkElement)o;
					// Each change adds a Loaded handler holding that change's brush, so TextBlocks
					// found at load time, but not at this call, also receive it.
					element.Loaded += (f, a) => SetChildrenForeground(o, (Brush)e.NewValue);
					SetChildrenForeground(o, (Brush)e.NewValue);
				}));

		/// <summary>
		/// With a default of true, a TextBlock takes the brush unless its flag is false. The
		/// callback copies a new value to each TextBlock found under the element at that moment.
		/// </summary>
		public static readonly DependencyProperty SetForegroundProperty =
			DependencyProperty.RegisterAttached("SetForeground", typeof(bool), typeof(ForegroundService), new PropertyMetadata(
				true,
				(o, e) =>
				{
					var children = TreeHelper.FindChildren<TextBlock>(o, true).ToList();
					children.ForEach(t => SetSetForeground(t, (bool)e.NewValue));
				}));

		public static readonly DependencyProperty ForegroundActiveProperty =
			DependencyProperty.RegisterAttached("ForegroundActive", typeof(Brush), typeof(ForegroundService));

		public static readonly DependencyProperty ForegroundDisabledProperty =
			DependencyProperty.RegisterAttached("ForegroundDisabled", typeof(Brush), typeof(ForegroundService));

		public static readonly DependencyProperty ForegroundNormalProperty =
			DependencyProperty.RegisterAttached("ForegroundNormal", typeof(Brush), typeof(ForegroundService));

		private static void SetChildrenForeground(DependencyObject obj, Brush brush)
		{
			// The Where filter reads each TextBlock's own flag. For example, with three TextBlocks
			// and one set to false, only two get the brush.
			var children = TreeHelper.FindChildren<TextBlock>(obj, true).Where(GetSetForeground).ToList();
			children.ForEach(t => t.Foreground = brush);
		}

		#region Accessors

		public static Brush GetForeground(DependencyObject obj)
		{
			return (Brush)obj.GetValue(ForegroundProperty);
		}

		public static void SetForeground(DependencyObject obj, Brush value)
		{
			obj.SetValue(ForegroundProperty, value);
		}

		public static Brush GetForegroundActive(DependencyObject obj)
		{
			return (Brush)obj.GetValue(ForegroundActiveProperty);
		}

		public static void SetForegroundActive(DependencyObject obj, Brush value)
		{
			obj.SetValue(ForegroundActiveProperty, value);
		}

		public static Brush GetForegroundDisabled(DependencyObject obj)
		{
			return (Brush)obj.GetValue(ForegroundDisabledProperty);
		}

		public static void SetForegroundDisabled(DependencyObject obj, Brush value)
		{
			obj.SetValue(ForegroundDisabledProperty, value);
		}

		public static Brush GetForegroundNormal(DependencyObject obj)
		{
			return (Brush)obj.GetValue(ForegroundNormalProperty);
		}

		public static void SetForegroundNormal(DependencyObject obj, Brush value)
		{
			obj.SetValue(ForegroundNormalProperty, value);
		}

		public static bool GetSetForeground(DependencyObject obj)
		{
			return (bool)obj.GetValue(SetForegroundProperty);
		}

		public static void SetSetForeground(DependencyObject obj, bool value)
		{
			obj.SetValue(SetForegroundProperty, value);
		}

		#endregion
	}
}
