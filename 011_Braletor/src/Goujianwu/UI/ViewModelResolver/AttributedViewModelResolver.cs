/*
 * Finds the view model class for a view by looking for IViewModel types whose TargetViewAttribute
 * names the view's type, then creates a new instance of it. The first lookup builds a static index
 * of attributed view models from every loaded assembly, keyed by view type. A view missing from
 * that index triggers a full scan, and a hit from the scan is added to the index. SafeGetTypes
 * feeds both searches.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Braletor.Goujianwu.UI.Attributes;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModelResolver
{
    internal class AttributedViewModelResolver : IViewModelResolver
    {
        /// <summary>
        /// Each call returns a fresh instance built with the parameterless constructor, or null
        /// when no view model targets this view type; only successful lookups are cached, so an
        /// unmatched view is rescanned on every call.
        /// </summary>
        public IViewModel Resolve(IView view)
        {
            var viewType = view.GetType();

            // The fallback scan finds view models whose matching TargetViewAttribute is not their
            // first, since the index keeps only the first non-null ViewType of each class.
            var viewModelType = !ViewModelTypeIndexer.ContainsKey(viewType)
                ? GetViewModelTypeForViewType(viewType)
                : ViewModelTypeIndexer[viewType];

            if (null == viewModelType) return null;

            if (!ViewModelTypeIndexer.ContainsKey(viewType)) ViewModelTypeIndexer.Add(viewType, viewModelType);

            return Activator.CreateInstance(viewModelType) as IViewModel;
        }

        private static Type GetViewModelTypeForViewType(Type viewType)
        {
            var baseViewModelType = typeof (IViewModel);
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(SafeGetTypes)
                .Where(t => baseViewModelType.IsAssignableFrom(t))
                .FirstOrDefault(
                    t =>
                        t.GetCustomAttributes(typeof (TargetViewAttribute), false)
                            .Cast<TargetViewAttribute>()
                            .Any(attr => attr.ViewType == viewType));
        }

        /// <summary>
        /// An assembly whose types cannot be loaded is written to the console and treated as empty,
        /// so the surrounding scans carry on through the remaining assemblies.
        /// </summary>
        private static IEnumerable<Type> SafeGetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return new Type[0];
            }
        }

        private static IDictionary<Type, Type> ViewModelTypeIndexer
        {
            get
            {
                if (null != _viewModelTypeIndexer) return _viewModelTypeIndexer;

                var baseViewModelType = typeof (IViewModel);

                // The query pairs each view model with its view and ToDictionary flips them; two
                // view models naming the same view type make ToDictionary throw.
                var dictionary = new ConcurrentDictionary<Type, Type>(
                    (from assembly in AppDomain.CurrentDomain.GetAssemblies()
                        from type in SafeGetTypes(assembly)
                        where baseViewModelType.IsAssignableFrom(type)
                        let pair = new KeyValuePair<Type, Type>(type,
                            type.GetCustomAttributes(typeof (TargetViewAttribute), false)
                                .Cast<TargetViewAttribute>()
                                .FirstOrDefault(attr => attr.ViewType != null)?.ViewType)
                        where (Type) null != pair.Value
                        select pair).ToDictionary(p => p.Value, p => p.Key));

                _viewModelTypeIndexer = dictionary;

                return _viewModelTypeIndexer;
            }
        }

        private static IDictionary<Type, Type> _viewModelTypeIndexer;
    }
}
