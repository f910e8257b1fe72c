/*
 * When the panel first loads, it splits its children into those that fit and those that don't.
 * Children whose data context is a folded IFoldable are set aside; the rest are taken in order
 * while their running width stays below the panel's width, and every other child goes to
 * InvisibleItems. The handler removes itself, so later resizes or child changes do not redo the
 * split.
 */
namespace Braletor.Goujianwu.UI.Controls
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Braletor.Goujianwu.UI.Interfaces;

    internal class SuperStackPanel : StackPanel
    {
        public static DependencyProperty InvisibleItemsProperty = DependencyProperty.Register(
            "InvisibleItems",
            typeof(IEnumerable<object>),
            typeof(SuperStackPanel));

        public static DependencyProperty VisibleItemsProperty = DependencyProperty.Register(
            "VisibleItems",
            typeof(IEnumerable<object>),
            typeof(SuperStackPanel));

        public SuperStackPanel()
        {
            this.Loaded += this.SuperStackPanel_Loaded;
        }

        public IEnumerable<object> InvisibleItems
        {
            get => (IEnumerable<object>)GetValue(InvisibleItemsProperty);
            set => SetValue(InvisibleItemsProperty, value);
        }

        public IEnumerable<object> VisibleItems
        {
            get => (IEnumerable<object>)GetValue(VisibleItemsProperty);
            set => SetValue(VisibleItemsProperty, value);
        }

        private void RefreshLayout()
        {
            var unfoldedChildren =
                this.Children.OfType<FrameworkElement>()
                    .Where(item => !(item.DataContext is IFoldable) || !((IFoldable)item.DataContext).IsFolded)
                    .ToList();

            var widthSum = 0.0;

            // For a panel 300 wide with children 100, 120 and 90 wide, the sums are 100, 220 and
            // 310, so the first two are visible. The first child that overflows ends the run, even
            // if later children are narrower.
            this.VisibleItems = unfoldedChildren.TakeWhile(
                element =>
                    {
                        widthSum += element.ActualWidth;
                        return widthSum < this.ActualWidth;
                    }).ToList();

            // Holds folded children as well as overflow; the query is lazy, so Children is read
            // when InvisibleItems is enumerated.
            this.InvisibleItems = this.Children.OfType<FrameworkElement>().Except(this.VisibleItems);
        }

        private void SuperStackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            this.RefreshLayout();
            this.Loaded -= this.SuperStackPanel_Loaded;
        }
    }
}
