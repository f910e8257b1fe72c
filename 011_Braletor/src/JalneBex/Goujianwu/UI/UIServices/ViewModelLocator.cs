using System;
using System.Collections.Generic;
using System.Windows;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;
using Braletor.JalneBex.Goujianwu.UI.Managers;

namespace Braletor.JalneBex.Goujianwu.UI.UIServices
{
	/// <summary>
	/// Assigns a view model to an IView when AutoWireViewModel is set to true.
	/// </summary>
	public static class ViewModelLocator
	{
		public static DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
			"AutoWireViewModel",
			typeof(bool),
			typeof(ViewModelLocator),
			new PropertyMetadata(false, AutoWireViewModel_PropertyChanged));

		private static List<IViewModelResolver> Resolvers { get; } = new List<IViewModelResolver>();

		private static void AutoWireViewModel_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			// Only IView targets are wired; on other elements the property has no effect.
			var view = sender as IView;
			if (view == null)
			{
				return;
			}
			if ((bool)args.NewValue)
			{
				// An existing DataContext is kept, and no resolver is asked.
				if (view.DataContext == null)
				{
					SetViewModelForView(view);
				}
			}
			else
			{
				RemoveViewModelForView(view);
			}
		}

		public static bool GetAutoWireViewModel(DependencyObject obj)
		{
			return (bool)obj.GetValue(AutoWireViewModelProperty);
		}

		public static void SetAutoWireViewModel(DependencyObject obj, bool value)
		{
			obj.SetValue(AutoWireViewModelProperty, value);
		}

		public static void RegisterResolver(IViewModelResolver resolver)
		{
			// Resolvers are tried in the order they are registered, and the first one that returns
			// a result wins.
			Resolvers.Add(resolver);
		}

		private static void RemoveViewModelForView(IView view)
		{
			view.DataContext = null;
			view.Loaded -= View_Loaded;
			view.Unloaded -= View_Unloaded;
		}

		private static void SetViewModelForView(IView view)
		{
			var viewType = view.GetType();
			IViewModel viewModel = null;
			foreach (var resolver in Resolvers)
			{
				viewModel = resolver.Resolve(view);
				if (viewModel != null)
				{
					break;
				}
			}
			if (viewModel == null)
			{
				// Throws when no resolver can supply a view model.
				throw new Exception($"No suitable ViewModel found! View : {viewType.FullName}. Implement a suitable IViewModel and register it to the ViewModelLocator");
			}
			// The view model is initialised before it receives the dispatcher, the view and the
			// registration.
			viewModel.OnInitialized();
			viewModel.Dispatcher = view.Dispatcher;
			viewModel.View = view;
			ViewModelManager.Manager.RegisterViewModel(viewModel);
			view.Loaded += View_Loaded;
			view.Unloaded += View_Unloaded;
			// DataContext is set last, after everything else is prepared.
			view.DataContext = viewModel;
		}

		private static void View_Loaded(object sender, RoutedEventArgs e)
		{
			((sender as IView)?.DataContext as IViewModel)?.OnLoaded();
		}

		private static void View_Unloaded(object sender, RoutedEventArgs e)
		{
			((sender as IView)?.DataContext as IViewModel)?.OnUnloaded();
		}
	}
}
