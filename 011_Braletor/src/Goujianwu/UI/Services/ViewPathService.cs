using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.UI.AttachedServices;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Services
{
    /// <summary>
    /// Shows a page of the library window by path ("/public/brand/content"): each segment selects, in the
    /// tab control met next, the tab whose Tag is that segment; a segment no tab has stops the walk, and a
    /// tab control whose next segment is missing shows its tab tagged "" (else its first tab). The views
    /// inside the selected tabs are marked activated (IsActivated), those in the other tabs not, so view
    /// models load data only for what is shown. Past the tabs, each segment names a child view model of the
    /// page's view model (by Name): that one is activated and its siblings not; a name no child has
    /// deactivates them all (the parent's own list is shown). Then the activated pages are refreshed.
    /// </summary>
    public static class ViewPathService
    {
        public static readonly DependencyProperty IsActivatedProperty = DependencyProperty.RegisterAttached(
            "IsActivated", typeof(bool), typeof(ViewPathService), new PropertyMetadata(false));

        public static bool GetIsActivated(this IView view)
        {
            return view is DependencyObject element && (bool)element.GetValue(IsActivatedProperty);
        }

        public static void SetIsActivated(DependencyObject element, bool value)
        {
            element.SetValue(IsActivatedProperty, value);
        }

        /// <summary>
        /// True while ShowPath selects a tab: the window leaves that selection to the walk.
        /// </summary>
        public static bool IsWalking { get; private set; }

        public static void ShowPath(DependencyObject root, string path)
        {
            var segments = (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var current = root;
            var index = 0;
            TabControl tabs;
            while ((tabs = FindTabControl(current)) != null)
            {
                var segment = index < segments.Length ? segments[index] : string.Empty;
                var tab = tabs.Items.OfType<TabItem>().FirstOrDefault(item => string.Equals(item.Tag as string ?? string.Empty, segment, StringComparison.OrdinalIgnoreCase))
                          ?? (segment.Length == 0 ? tabs.Items.OfType<TabItem>().FirstOrDefault() : null);
                if (tab == null)
                {
                    break;
                }

                foreach (var other in tabs.Items.OfType<TabItem>().Where(item => item != tab))
                {
                    MarkViews(other, false);
                }

                IsWalking = true;
                try
                {
                    tabs.SelectedItem = tab;
                }
                finally
                {
                    IsWalking = false;
                }

                MarkViews(tab, true);
                current = tab;
                index++;
            }

            FindViews(current, true).ToList().ForEach(ViewModelLocator.SetViewModelForView);
            var pages = FindViews(current, false).ToList();
            var model = pages.Select(page => page.DataContext as IViewModel).FirstOrDefault(viewModel => viewModel != null);
            for (; model != null && index < segments.Length; index++)
            {
                model = Activate(model, segments[index]);
            }

            foreach (var page in pages.Where(page => page.GetIsActivated()))
            {
                (page.DataContext as IRefreshable)?.Refresh(true);
            }
        }

        /// <summary>
        /// Activates the child view model named <paramref name="name"/> (a property of the model, or an item
        /// of one of its lists) and deactivates the others; gives null when no child has that name.
        /// </summary>
        private static IViewModel Activate(IViewModel model, string name)
        {
            var children = model.GetType().GetProperties()
                .Where(property => property.GetIndexParameters().Length == 0)
                .Where(property => typeof(IViewModel).IsAssignableFrom(property.PropertyType) || typeof(IEnumerable<IViewModel>).IsAssignableFrom(property.PropertyType))
                .Select(property => property.GetValue(model))
                .SelectMany(value => value as IEnumerable<IViewModel> ?? new[] { value as IViewModel })
                .Where(child => child != null)
                .ToList();
            var match = children.FirstOrDefault(child => string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase));
            foreach (var child in children.Where(child => child != match))
            {
                child.SetProperty("IsActivated", false);
            }

            match?.SetProperty("IsActivated", true);
            return match;
        }

        /// <summary>
        /// The views inside the element, parents first; with <paramref name="nested"/> false only the
        /// outermost ones (the pages).
        /// </summary>
        private static IEnumerable<IView> FindViews(DependencyObject element, bool nested)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                if (child is IView view)
                {
                    yield return view;
                }

                if (nested || !(child is IView))
                {
                    foreach (var grandChild in FindViews(child, nested))
                    {
                        yield return grandChild;
                    }
                }
            }
        }

        /// <summary>
        /// The first tab control below the element (the element's own content first, breadth first).
        /// </summary>
        internal static TabControl FindTabControl(DependencyObject element)
        {
            var queue = new System.Collections.Generic.Queue<object>(LogicalTreeHelper.GetChildren(element).Cast<object>());
            while (queue.Count > 0)
            {
                var child = queue.Dequeue();
                if (child is TabControl found)
                {
                    return found;
                }

                if (child is DependencyObject dependencyObject)
                {
                    foreach (var grandChild in LogicalTreeHelper.GetChildren(dependencyObject))
                    {
                        queue.Enqueue(grandChild);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Marks the views inside the tab; activation stops at a nested tab control (the walk selects in
        /// it), deactivation reaches into it.
        /// </summary>
        private static void MarkViews(DependencyObject tab, bool activated)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(tab).OfType<DependencyObject>())
            {
                if (child is IView)
                {
                    SetIsActivated(child, activated);
                }

                if (!activated || !(child is TabControl))
                {
                    MarkViews(child, activated);
                }
            }
        }
    }
}
