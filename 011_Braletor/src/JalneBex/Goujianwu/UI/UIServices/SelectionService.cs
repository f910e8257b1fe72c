/*
 * Stores a per-element IsSelected flag, false by default. It has no change callback, so setting it
 * only records state for whatever reads or binds to it.
 */
using System.Windows;

namespace Braletor.JalneBex.Goujianwu.UI.UIServices
{
	public static class SelectionService
	{
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(SelectionService), new PropertyMetadata(false));

		public static bool GetIsSelected(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsSelectedProperty);
		}

		public static void SetIsSelected(DependencyObject obj, bool value)
		{
			obj.SetValue(IsSelectedProperty, value);
		}
	}
}
