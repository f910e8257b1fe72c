/*
 * A user control that shows an IDetailedContent through its own DetailViewModel and exposes itself
 * through the IView interface. Changes to the Detail property are pushed into the view model, and
 * the IView members forward to the control's own DataContext, Dispatcher and lifecycle events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Braletor.Goujianwu.Core.Interfaces.Model;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class DetailView : UserControl, IView
    {
        public static readonly DependencyProperty DetailProperty = DependencyProperty.Register("Detail", 
            typeof(IDetailedContent), typeof(DetailView), new PropertyMetadata(null, (o, e) =>
            {
                // The new value is passed as it is, by property name, to the view model's Detail
                // through MvvmDeconstruct.
                o.MvvmDeconstruct(null, viewModel => viewModel.SetProperty("Detail", e.NewValue));
            }));

        public DetailView()
        {
            // The view model is there before the markup's bindings, so Detail reaches it (see IntegrateSearchView).
            DataContext = new ViewModels.DetailViewModel();
            InitializeComponent();
        }

        public IDetailedContent Detail
        {
            get => (IDetailedContent) GetValue(DetailProperty);
            set => SetValue(DetailProperty, value);
        }

        /// <summary>
        /// These explicit implementations give callers that hold an IView the same members the
        /// control exposes publicly.
        /// </summary>
        object IView.DataContext
        {
            get => DataContext;
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher => Dispatcher;

        event EventHandler IView.Initialized
        {
            add => Initialized += value;
            remove => Initialized -= value;
        }

        event RoutedEventHandler IView.Loaded
        {
            add => Loaded += value;
            remove => Loaded -= value;
        }

        event RoutedEventHandler IView.Unloaded
        {
            add => Unloaded += value;
            remove => Unloaded -= value;
        }
    }
}
