using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Braletor.Goujianwu.UI.ViewModelResolver;

namespace Braletor.Goujianwu.UI.AttachedServices
{
	/// <summary>
	/// Assigns a view model to an IView when AutoWireViewModel is set to true, and to every IView as it
	/// is loaded once Register has run (the view models' [TargetView]); calls the lifecycle hooks.
	/// </summary>
	public static class ViewModelLocator
	{
		public static DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
			"AutoWireViewModel",
			typeof(bool),
			typeof(ViewModelLocator),
			new PropertyMetadata(false, AutoWireViewModel_PropertyChanged));

		private static List<IViewModelResolver> Resolvers { get; } = new List<IViewModelResolver>();

		/// <summary>
		/// Called when the program's views start (the add-in's main plugin; the library's dispatcher for the
		/// other programs), once in effect: from then on each IView being loaded gets its view model (the one
		/// whose TargetViewAttribute names it) and the model's Loaded/Unloaded hooks. The naming resolver is
		/// not asked: it would give LoginDialog the model that targets LoginView.
		/// </summary>
		public static void Register()
		{
			if (Resolvers.Count > 0)
			{
				return;
			}
			RegisterResolver(new AttributedViewModelResolver());
			EventManager.RegisterClassHandler(typeof(FrameworkElement), FrameworkElement.LoadedEvent, new RoutedEventHandler(View_Loaded));
			EventManager.RegisterClassHandler(typeof(FrameworkElement), FrameworkElement.UnloadedEvent, new RoutedEventHandler(View_Unloaded));
		}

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
		}

		/// <summary>
		/// A view with no data context, and none bound, gets the view model a resolver gives (none: it
		/// stays without); a view whose data context is a view model without a view (one bound from its
		/// parent's) is that model's view. Either model is initialised with its view set, before the data
		/// context is set; a bound data context is left bound.
		/// </summary>
		internal static void SetViewModelForView(IView view)
		{
			var viewModel = view.DataContext as IViewModel;
			var bound = BindingOperations.IsDataBound((DependencyObject)view, FrameworkElement.DataContextProperty);
			if (view.DataContext == null && !bound)
			{
				foreach (var resolver in Resolvers)
				{
					viewModel = resolver.Resolve(view);
					if (viewModel != null)
					{
						break;
					}
				}
			}
			if (viewModel == null || viewModel.View != null)
			{
				return;
			}
			viewModel.View = view;
			viewModel.OnInitialized();
			// DataContext is set last, after everything else is prepared; a bound one keeps its binding.
			if (!bound)
			{
				view.DataContext = viewModel;
			}
		}

		private static void View_Loaded(object sender, RoutedEventArgs e)
		{
			if (sender is IView view)
			{
				SetViewModelForView(view);
				if (view.DataContext is IViewModel viewModel && viewModel.View == view)
				{
					viewModel.OnLoaded();
				}
			}
		}

		private static void View_Unloaded(object sender, RoutedEventArgs e)
		{
			if (sender is IView view && view.DataContext is IViewModel viewModel && viewModel.View == view)
			{
				viewModel.OnUnloaded();
			}
		}
	}
}
