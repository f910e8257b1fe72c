using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using Braletor.Goujianwu.UI.ViewModels;
using Microsoft.CSharp.RuntimeBinder;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class UpgradeDialog : ModalWindow, IView
    {
        private static readonly DependencyProperty UpgradeManagerProperty;
        public IGoujianwuUpgrade UpgradeManager
        {
            private get
            {
                return (IGoujianwuUpgrade)GetValue(UpgradeDialog.UpgradeManagerProperty);
            }
            set
            {
                SetValue(UpgradeDialog.UpgradeManagerProperty, value);
            }
        }
        public override ICommand CancelCommand { get; }

        static UpgradeDialog()
        {
            // Forwards each new upgrade manager to the view model by property name, so the view
            // model needs a settable UpgradeManager.
            UpgradeDialog.UpgradeManagerProperty = DependencyProperty.Register("UpgradeManager", typeof(IGoujianwuUpgrade), typeof(UpgradeDialog), new PropertyMetadata(null, delegate (DependencyObject o, DependencyPropertyChangedEventArgs e)
            {
                o.MvvmDeconstruct(null, delegate (IViewModel viewModel)
                {
                    viewModel.SetProperty("UpgradeManager", e.NewValue);
                });
            }));
        }
        public UpgradeDialog()
        {
            InitializeComponent();
            CancelCommand = new DelegateCommand(delegate (object parameter)
            {
                // Setting DialogResult closes a dialog shown with ShowDialog; a window shown
                // modelessly is closed directly instead.
                if (ComponentDispatcher.IsThreadModal)
                {
                    base.DialogResult = new bool?(false);
                    return;
                }
                base.Close();
            }, (object parameter) => !((dynamic)base.DataContext).HasUpgrade || ((dynamic)base.DataContext).IsUpgrading && ((dynamic)base.DataContext).HasUpgradeFinished);
        }
    }
}
