/*
 * Declares the IgnoreMouseClickWhenModalWindowPopup flag. With no metadata it defaults to false
 * and has no change callback, so this class only stores it for code that reads it.
 */
using System.Windows;

namespace Braletor.JalneBex.Goujianwu.UI.UIServices
{
	public class MouseService
	{
		public static readonly DependencyProperty IgnoreMouseClickWhenModalWindowPopupProperty =
			DependencyProperty.RegisterAttached("IgnoreMouseClickWhenModalWindowPopup", typeof(bool), typeof(MouseService));

		public static bool GetIgnoreMouseClickWhenModalWindowPopup(DependencyObject obj)
		{
			return (bool)obj.GetValue(IgnoreMouseClickWhenModalWindowPopupProperty);
		}

		public static void SetIgnoreMouseClickWhenModalWindowPopup(DependencyObject obj, bool value)
		{
			obj.SetValue(IgnoreMouseClickWhenModalWindowPopupProperty, value);
		}
	}
}
