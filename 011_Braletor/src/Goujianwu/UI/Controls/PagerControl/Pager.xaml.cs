/*
 * Exposes the pager's settings as dependency properties so a host can bind them. Changes to
 * current page, page capacity, total items and the go-to-page predicate are pushed into the
 * control's data context, which the callbacks expect to be a PagerViewModel (any IViewModel for
 * total items). A value is pushed only at the moment it changes, so values set while the data
 * context is something else never reach the view model. The template properties have no callbacks
 * and default to entries of one resource dictionary shared by every instance. The explicit IView
 * members pass straight through to the FrameworkElement members of the same names.
 */
namespace Braletor.Goujianwu.UI.Controls.PagerControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Braletor.Goujianwu.UI.Interfaces;

    /// <summary>
    /// Pager.xaml 的交互逻辑
    /// </summary>
    public partial class Pager : UserControl, IView
    {
        /// <summary>
        /// Stays null until first read, and that read happens during type initialization, because
        /// the template properties' metadata looks up their defaults in it.
        /// </summary>
        private static ResourceDictionary _defaultTemplates;

        public Pager()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Two-way by default, so a plain binding to CurrentPage receives the pages the view model
        /// chooses. The pager's commands write their clamped page back here, and that re-runs this
        /// callback with the value the view model already holds.
        /// </summary>
        public static readonly DependencyProperty CurrentPageProperty = DependencyProperty.Register(
            "CurrentPage", 
            typeof(int), 
            typeof(Pager), 
            new FrameworkPropertyMetadata(
                0, 
                (o, e) =>
                    {
                        // The type test and the as-cast skip the push when the data context is not
                        // a PagerViewModel, so the value then stays only on the control.
                        if (o is Pager)
                        {
                            var viewModel = ((Pager)o).DataContext as PagerViewModel;
                            if (viewModel != null)
                            {
                                viewModel.CurrentPage = (int)e.NewValue;
                            }
                        }
                    }) { BindsTwoWayByDefault = true });

        /// <summary>
        /// Template defaults are read from the shared dictionary while the static fields
        /// initialize, so if that dictionary fails to load, the failure surfaces as a
        /// TypeInitializationException on the first use of Pager.
        /// </summary>
        public static readonly DependencyProperty FoldedPagesTemplateProperty = DependencyProperty.Register(
            "FoldedPagesTemplate", 
            typeof(ControlTemplate), 
            typeof(Pager), 
            new PropertyMetadata(DefaultTemplates["DefaultFoldedPagesTemplate"]));

        /// <summary>
        /// The default of 30 matches what PagerViewModel's constructor sets, so an untouched pager
        /// and its view model agree without any push. A new capacity makes the view model recompute
        /// its page count.
        /// </summary>
        public static readonly DependencyProperty PageCapacityProperty = DependencyProperty.Register(
            "PageCapacity", 
            typeof(int), 
            typeof(Pager), 
            new PropertyMetadata(
                30, 
                (o, e) =>
                    {
                        if (o is Pager)
                        {
                            var viewModel = ((Pager)o).DataContext as PagerViewModel;
                            if (viewModel != null)
                            {
                                viewModel.PageCapacity = (int)e.NewValue;
                            }
                        }
                    }));

        /// <summary>
        /// Passed by name through IViewModel.SetProperty as ItemsCount, which matches
        /// PagerViewModel's property that derives the page count; for example, 61 items at capacity
        /// 30 give 3 pages.
        /// </summary>
        public static readonly DependencyProperty TotalItemsProperty = DependencyProperty.Register(
            "TotalItems", 
            typeof(int), 
            typeof(Pager), 
            new PropertyMetadata(
                0, 
                (o, e) =>
                    {
                        if (o is Pager)
                        {
                            var viewModel = ((Pager)o).DataContext as IViewModel;
                            if (viewModel != null)
                            {
                                viewModel.SetProperty("ItemsCount", e.NewValue);
                            }
                        }
                    }));

        public static readonly DependencyProperty PrePageButtonTemplateProperty = DependencyProperty.Register(
            "PrePageButtonTemplate", 
            typeof(ControlTemplate), 
            typeof(Pager), 
            new PropertyMetadata(DefaultTemplates["DefaultPrePageButtonTemplate"] as ControlTemplate));

        public static readonly DependencyProperty PosPageButtonTemplateProperty = DependencyProperty.Register(
            "PosPageButtonTemplate", 
            typeof(ControlTemplate), 
            typeof(Pager), 
            new PropertyMetadata(DefaultTemplates["DefaultPosPageButtonTemplate"] as ControlTemplate));

        public static readonly DependencyProperty PerPageButtonTemplateProperty = DependencyProperty.Register(
            "PerPageButtonTemplate", 
            typeof(ControlTemplate), 
            typeof(Pager), 
            new PropertyMetadata(DefaultTemplates["DefaultPerPageButtonTemplate"]));

        public static readonly DependencyProperty GoToPageButtonTemplateProperty = DependencyProperty.Register(
            "GoToPageButtonTemplate", 
            typeof(ControlTemplate), 
            typeof(Pager), 
            new PropertyMetadata(DefaultTemplates["DefaultGoToPageButtonTemplate"]));

        /// <summary>
        /// Registered under the CLR property's name. Its default answers false for every page
        /// count, the same predicate PagerViewModel's constructor installs, so ShowPageJumper
        /// starts false either way.
        /// </summary>
        public static readonly DependencyProperty ShowGoToPageComponentsProperty = DependencyProperty.Register(
            "ShowGoToPageComponentsOnPageCount", 
            typeof(Func<int, bool>), 
            typeof(Pager), 
            new PropertyMetadata(
                (Func<int, bool>)(pageCount => false), 
                (o, e) =>
                    {
                        if (o is Pager)
                        {
                            var viewModel = ((Pager)o).DataContext as PagerViewModel;
                            if (viewModel != null)
                            {
                                viewModel.SetProperty("ShowGoToPageComponentsOnPageCount", e.NewValue);
                            }
                        }
                    }));

        /// <summary>
        /// The dictionary is built on first access and then cached. Its URI ties this to the
        /// GarvaVel assembly.
        /// </summary>
        private static ResourceDictionary DefaultTemplates => _defaultTemplates
            ?? (_defaultTemplates = new ResourceDictionary
                {
                    Source =
                        new Uri("pack://application:,,,/GarvaVel;component/Controls/PagerControl/DefaultTemplates.xaml")
                });

        /// <summary>
        /// These wrappers only read and write the registered properties, so assigning them from
        /// code still runs the change callbacks above.
        /// </summary>
        public int CurrentPage
        {
            get => (int)this.GetValue(CurrentPageProperty);
            set => this.SetValue(CurrentPageProperty, value);
        }

        public ControlTemplate FoldedPagesTemplate
        {
            get => (ControlTemplate)this.GetValue(FoldedPagesTemplateProperty);
            set => this.SetValue(FoldedPagesTemplateProperty, value);
        }

        public ControlTemplate GoToPageButtonTemplate
        {
            get => (ControlTemplate)this.GetValue(GoToPageButtonTemplateProperty);
            set => this.SetValue(GoToPageButtonTemplateProperty, value);
        }

        public int PageCapacity
        {
            get => (int)this.GetValue(PageCapacityProperty);
            set => this.SetValue(PageCapacityProperty, value);
        }

        public ControlTemplate PerPageButtonTemplate
        {
            get => (ControlTemplate)this.GetValue(PerPageButtonTemplateProperty);
            set => this.SetValue(PerPageButtonTemplateProperty, value);
        }

        public ControlTemplate PosPageButtonTemplate
        {
            get => (ControlTemplate)this.GetValue(PosPageButtonTemplateProperty);
            set => this.SetValue(PosPageButtonTemplateProperty, value);
        }

        public ControlTemplate PrePageButtonTemplate
        {
            get => (ControlTemplate)this.GetValue(PrePageButtonTemplateProperty);
            set => this.SetValue(PrePageButtonTemplateProperty, value);
        }

        public Func<int, bool> ShowGoToPageComponentsOnPageCount
        {
            get => (Func<int, bool>)this.GetValue(ShowGoToPageComponentsProperty);
            set => this.SetValue(ShowGoToPageComponentsProperty, value);
        }

        public int TotalItems
        {
            get => (int)this.GetValue(TotalItemsProperty);
            set => this.SetValue(TotalItemsProperty, value);
        }

        object IView.DataContext
        {
            get => this.DataContext;
            set => this.DataContext = value;
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher => this.Dispatcher;

        event EventHandler IView.Initialized
        {
            add => this.Initialized += value;
            remove => this.Initialized -= value;
        }

        event RoutedEventHandler IView.Loaded
        {
            add => this.Loaded += value;
            remove => this.Loaded -= value;
        }

        event RoutedEventHandler IView.Unloaded
        {
            add => this.Unloaded += value;
            remove => this.Unloaded -= value;
        }
    }
}
