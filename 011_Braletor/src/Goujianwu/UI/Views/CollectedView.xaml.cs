/*
 * Lets a search keyword set from outside the view drive a new search in its view model, refreshes
 * the data context each time the view becomes visible, and shows a fold button only when the brand
 * list grows tall. A Keyword change reaches the view model through MvvmDeconstruct, which sets
 * SearchFromRibbon and InputtingKeyword before calling ReSearch, so the search reads both values.
 * The visibility hook is registered once in the static constructor and applies to every instance.
 */
using System.Windows;
using System.Windows.Controls;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Controls.WatcherControl;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.ViewModels;
using Braletor.Goujianwu.UI.Controls;
using MahApps.Metro.Specialized.Controls;

namespace Braletor.Goujianwu.UI.Views
{
    /// <summary>
    /// CollectedView.xaml 的交互逻辑
    /// </summary>
    public partial class CollectedView : IView
    {
        #region fields

        public static readonly DependencyProperty KeywordProperty = DependencyProperty.Register
            (nameof(Keyword), typeof(Keyword), typeof(CollectedView), new FrameworkPropertyMetadata(null,
                (o, e) =>
                {
                    // Skips the search when old and new keywords both render as blank text, e.g.
                    // null replaced by a Keyword whose ToString is whitespace.
                    if (string.IsNullOrWhiteSpace(e.OldValue?.ToString()) && string.IsNullOrWhiteSpace(e.NewValue?.ToString()))
                    {
                        return;
                    }

                    // ReSearch is bound at run time through dynamic, so a view model without a
                    // parameterless ReSearch throws at this call rather than at compile time.
                    o.MvvmDeconstruct(null, vm =>
                    {
                        vm.SetProperty(nameof(CollectedViewModel.SearchFromRibbon), true);
                        // Clearing Keyword to null passes a null input keyword through the
                        // null-conditional.
                        vm.SetProperty(nameof(CollectedViewModel.InputtingKeyword), ((Keyword)e.NewValue)?.Value);
                        ((dynamic)vm).ReSearch();
                    });
                }));

        #endregion

        #region properties

        public Keyword Keyword
        {
            get => (Keyword)GetValue(KeywordProperty);
            set => SetValue(KeywordProperty, value);
        }

        #endregion

        #region constructor

        static CollectedView()
        {
            // The default stays Visible, and the callback runs only on a change to Visible,
            // calling Refresh(true) when the data context implements IRefreshable; other data
            // contexts are ignored.
            VisibilityProperty.OverrideMetadata(typeof(CollectedView), new FrameworkPropertyMetadata(Visibility.Visible,
                (o, e) =>
                {
                    if (o is CollectedView view && (Visibility)e.NewValue == Visibility.Visible)
                    {
                        if (view.DataContext is IRefreshable refreshable)
                        {
                            refreshable.Refresh(true);
                        }
                    }
                }));
        }

        public CollectedView()
        {
            InitializeComponent();
        }

        #endregion

        #region methods

        /// <summary>
        /// Reacts only to the wrap panel named BrandsListWrapPanel and searches this view's tree
        /// for a CheckBox named FoldButton, doing nothing if it is not found.
        /// </summary>
        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            //调整 品牌 列表折叠/展开按钮的可见性
            if (sender is WrapPanel wrapPanel && wrapPanel.Name == "BrandsListWrapPanel")
            {
                //调整 折叠/展开按钮 的显示状态
                var control = TreeHelper.FindChild<CheckBox>(this, "FoldButton");
                if (control != null)
                {
                    // Hidden keeps the button's layout slot, so toggling it does not shift
                    // neighbouring controls.
                    control.Visibility = wrapPanel.ActualHeight > 30 ? Visibility.Visible : Visibility.Hidden;
                }
            }
        }

        #endregion
    }
}
