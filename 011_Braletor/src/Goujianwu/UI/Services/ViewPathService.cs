using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Braletor.Goujianwu.UI.Services
{
    /// <summary>
    /// Shows a page of the library window by path ("/public/brand/content"): each segment selects, in the
    /// tab control met next, the tab whose Tag is that segment; a segment no tab has stops the walk, and a
    /// tab control whose next segment is missing shows its tab tagged "". The views inside the selected
    /// tabs are marked activated (IsActivated), those in the other tabs not, so view models load data only
    /// for what is shown.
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

        public static void ShowPath(DependencyObject root, string path)
        {
            var segments = (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var current = root;
            var index = 0;
            TabControl tabs;
            while ((tabs = FindTabControl(current)) != null)
            {
                var segment = index < segments.Length ? segments[index] : string.Empty;
                var tab = tabs.Items.OfType<TabItem>().FirstOrDefault(item => string.Equals(item.Tag as string ?? string.Empty, segment, StringComparison.OrdinalIgnoreCase));
                if (tab == null)
                {
                    break;
                }

                foreach (var other in tabs.Items.OfType<TabItem>().Where(item => item != tab))
                {
                    MarkViews(other, false);
                }

                tabs.SelectedItem = tab;
                MarkViews(tab, true);
                current = tab;
                index++;
            }
        }

        /// <summary>
        /// The first tab control below the element (the element's own content first, breadth first).
        /// </summary>
        private static TabControl FindTabControl(DependencyObject element)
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

        private static void MarkViews(DependencyObject tab, bool activated)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(tab).OfType<DependencyObject>())
            {
                if (child is IView)
                {
                    SetIsActivated(child, activated);
                }

                if (!(child is TabControl))
                {
                    MarkViews(child, activated);
                }
            }
        }
    }
}
