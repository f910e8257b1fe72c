/*
 * Pairs a view with its view model by name: the view's class name loses a View, Window or Dialog
 * suffix, and the resulting stem is matched to an IViewModel type in the executing assembly named
 * stem plus ViewModel, which is then instantiated.
 */
using System;
using System.Linq;
using System.Reflection;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModelResolver
{
    internal class NamingViewModelResolver : IViewModelResolver
    {
        public IViewModel Resolve(IView view)
        {
            var viewName = GetViewName(view.GetType().Name);

            var viewModelType = GetMatchedViewModelType(viewName);

            return null == viewModelType ? null : Activator.CreateInstance(viewModelType) as IViewModel;
        }

        private static Type GetMatchedViewModelType(string viewName)
        {
            var baseType = typeof (IViewModel);
            // For SettingsWindow the stem Settings matches SettingsViewModel; the suffix is
            // compared lowercased, so SettingsViewmodel matches too.
            var viewModelType = Assembly.GetExecutingAssembly().GetTypes().Where(t => baseType.IsAssignableFrom(t)).
                FirstOrDefault(
                    t =>
                        t.Name.StartsWith(viewName) &&
                        t.Name.Substring(viewName.Length).ToLower().Equals("viewmodel"));
            return viewModelType;
        }

        private string GetViewName(string typeName)
        {
            int suffixLength;
            // Only the first matching suffix is stripped, and any other name throws
            // ArgumentException.
            if (typeName.EndsWith("View")) suffixLength = 4;
            else if (typeName.EndsWith("Window")) suffixLength = 6;
            else if (typeName.EndsWith("Dialog")) suffixLength = 6;
            else throw new ArgumentException("The name of the corresponding view is not valid", "typeName");

            return typeName.Substring(0, typeName.Length - suffixLength);
        }
    }
}
