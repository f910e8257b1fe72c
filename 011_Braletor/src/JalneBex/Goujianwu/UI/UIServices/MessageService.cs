/*
 * Places overlays in an element's adorner layer. Once the element loads, IsMessageContainer adds a
 * ControlAdorner holding a PopupMessageView. ShowMessageBubble adds or removes a ControlAdorner
 * holding a NotificationBubble and keeps it in the element's Tag, which MessageBubbleColor also
 * reads to recolour the bubble.
 */
using System.Windows;
using System.Windows.Media;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.UI.Adorners;
using Braletor.JalneBex.Goujianwu.UI.Controls;
using Braletor.JalneBex.Goujianwu.UI.Views;

namespace Braletor.JalneBex.Goujianwu.UI.UIServices
{
	public class MessageService
	{
		/// <summary>
		/// Receives exceptions from the IsMessageContainer callback, which are logged instead of
		/// thrown.
		/// </summary>
		private static ILog Logger { get; } = LogManager.Manager.GetLogger<MessageService>();

		public static readonly DependencyProperty IsMessageContainerProperty =
			DependencyProperty.RegisterAttached("IsMessageContainer", typeof(bool), typeof(MessageService),
				new PropertyMetadata(false,
					(o, e) =>
					{
						try
						{
							if ((bool)e.NewValue)
							{
								// A non-FrameworkElement owner makes this cast throw, and the
								// catch below logs it.
								var element = (FrameworkElement)o;
								element.Loaded += Element_Loaded;
							}
						}
						catch (System.Exception exception)
						{
							Logger.Error(exception.ToString());
						}
					}));

		public static readonly DependencyProperty MessageBubbleColorProperty =
			DependencyProperty.RegisterAttached("MessageBubbleColor", typeof(Brush), typeof(MessageService), new PropertyMetadata(Brushes.Black,
				(o, e) =>
				{
					var element = o as FrameworkElement;
					if (element == null)
					{
						return;
					}
					// Before the bubble exists this returns, and the colour is read when the
					// bubble is created.
					var adorner = element.Tag as ControlAdorner;
					if (adorner == null)
					{
						return;
					}
					adorner.Child.Foreground = (Brush)e.NewValue;
				}));

		public static readonly DependencyProperty ShowMessageBubbleProperty =
			DependencyProperty.RegisterAttached("ShowMessageBubble", typeof(bool), typeof(MessageService), new PropertyMetadata(false,
				(sender, args) =>
				{
					// Unlike the container callback, this cast is not caught, so the owner must be
					// a FrameworkElement.
					var element = (FrameworkElement)sender;
					if ((bool)args.NewValue)
					{
						var addAdorner = new System.Action<FrameworkElement>(
							(e) =>
							{
								// GetAdornerLayer returns null when no adorner layer lies above
								// the element, so a layer must exist when this runs.
								var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(e);
								// The layer accepts hit tests so the bubble can receive the mouse,
								// the reverse of the message container.
								layer.IsHitTestVisible = true;
								var notificationBubble = new NotificationBubble { Foreground = GetMessageBubbleColor(e) };
								var adorner = new ControlAdorner(e)
								{
									Child = notificationBubble
								};
								layer.Add(adorner);
								e.Tag = adorner;
							});
						if (!element.IsLoaded)
						{
							// The handler is declared first so it can unhook itself. It re-reads
							// ShowMessageBubble at load, so a flag cleared before loading adds
							// nothing.
							RoutedEventHandler onLoaded = null;
							onLoaded = (o, e) =>
							{
								element.Loaded -= onLoaded;
								if (GetShowMessageBubble(element))
								{
									addAdorner(element);
								}
							};
							element.Loaded += onLoaded;
							return;
						}
						addAdorner(element);
					}
					else
					{
						var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
						var adorner = element.Tag as System.Windows.Documents.Adorner;
						if (adorner != null && layer != null)
						{
							layer.Remove(adorner);
						}
					}
				}));

		private static void Element_Loaded(object sender, RoutedEventArgs e)
		{
			var element = (FrameworkElement)sender;
			var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(element);
			// Hit testing is turned off so the popup messages do not take clicks from the content
			// beneath.
			layer.IsHitTestVisible = false;
			layer.Add(new ControlAdorner(element) { Child = new PopupMessageView() });
			// Unhooking means the view is added only at the first load.
			element.Loaded -= Element_Loaded;
		}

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
	}
}
