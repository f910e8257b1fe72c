/*
 * A modal login window that watches its view model's LoggedIn event and closes itself when that
 * event fires.
 */
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.ViewModels.Login;
using System;
using System.Windows;
using System.Windows.Input;


namespace Braletor.Goujianwu.UI.Views.Login
{
    /// <summary>
    /// EnterpriseLoginDialog.xaml 的交互逻辑
    /// </summary>
    public partial class EnterpriseLoginDialog : ModalWindow, IView
    {
        public EnterpriseLoginDialog()
        {
            InitializeComponent();
            // The view model is read only after InitializeComponent; if DataContext is null or of
            // another type, no handler is attached and the dialog never closes on login.
            EnterpriseLoginViewModel viewModel = this.DataContext as EnterpriseLoginViewModel;
            if (null != viewModel)
            {
                viewModel.LoggedIn += ViewModel_LoggedIn;
            }
        }

        public override ICommand CancelCommand
        {
            get
            {
                return base.CancelCommand;
            }
        }

        private ICommand _confirmCommand;
        public override ICommand ConfirmCommand
        {
            get
            {
                return _confirmCommand ?? (_confirmCommand = new DelegateCommand(parameter =>
                {
                }));
            }
        }

        /// <summary>
        /// Close ends this window instance, and a closed WPF window cannot be shown again, so a new
        /// dialog must be created for the next login.
        /// </summary>
        private void ViewModel_LoggedIn(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
