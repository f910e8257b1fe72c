/*
 * Routes an element's KeyUp events to the ICommand stored in KeyUpCommand, passing the
 * KeyEventArgs as the command parameter.
 */
using System.Windows;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.AttachedServices
{
	public class KeyboardService
	{
		public static readonly DependencyProperty KeyUpCommandProperty =
			DependencyProperty.RegisterAttached("KeyUpCommand", typeof(ICommand), typeof(KeyboardService),
				new PropertyMetadata(null, (o, e) =>
				{
					var element = o as UIElement;
					if (element == null)
					{
						return;
					}
					if (e.NewValue is ICommand)
					{
						// Removing before adding keeps exactly one handler when one command
						// replaces another, so each key release runs the command once.
						element.KeyUp -= Element_KeyUp;
						element.KeyUp += Element_KeyUp;
					}
					else
					{
						// A null value detaches the handler. Owners that are not UIElements are
						// ignored above.
						element.KeyUp -= Element_KeyUp;
					}
				}));

		public static ICommand GetKeyUpCommand(DependencyObject obj)
		{
			return (ICommand)obj.GetValue(KeyUpCommandProperty);
		}

		public static void SetKeyUpCommand(DependencyObject obj, ICommand value)
		{
			obj.SetValue(KeyUpCommandProperty, value);
		}

		private static void Element_KeyUp(object sender, KeyEventArgs e)
		{
			var element = sender as UIElement;
			if (element == null)
			{
				return;
			}
			var command = GetKeyUpCommand(element);
			if (command != null && command.CanExecute(e))
			{
				command.Execute(e);
			}
		}
	}
}
