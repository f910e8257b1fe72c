/*
 * Registers an IsSelected boolean that any DependencyObject can carry, with plain static get and
 * set accessors.
 */
using System.Windows;

namespace Braletor.Goujianwu.UI.AttachedServices
{
	public static class SelectionService
	{
		#region Fields

		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached(
			"IsSelected",
			typeof (bool),
			typeof (SelectionService),
			new PropertyMetadata(false));
		#endregion Fields

		#region Methods

		public static bool GetIsSelected(DependencyObject obj)
		{
			// Unset objects return the registered default false, so the unboxing cast still
			// succeeds.
			return (bool)obj.GetValue(IsSelectedProperty);
		}

		public static void SetIsSelected(DependencyObject obj, bool value)
		{
			obj.SetValue(IsSelectedProperty, value);
		}
		#endregion Methods
	}
}
