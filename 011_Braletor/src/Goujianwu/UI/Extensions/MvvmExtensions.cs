using System;
using System.Windows;

namespace Braletor.Goujianwu.UI.Extensions
{
    public static class MvvmExtensions
    {
        /// <summary>
        /// Splits a view into itself and its view model (its DataContext) and hands each to its action;
        /// an object that is no view, or a view without a view model, skips the actions it can't serve.
        /// </summary>
        public static void MvvmDeconstruct(this DependencyObject obj, Action<IView> viewAction, Action<IViewModel> viewModelAction)
        {
            if (!(obj is IView view))
            {
                return;
            }

            viewAction?.Invoke(view);
            if (view.DataContext is IViewModel viewModel)
            {
                viewModelAction?.Invoke(viewModel);
            }
        }
    }
}
