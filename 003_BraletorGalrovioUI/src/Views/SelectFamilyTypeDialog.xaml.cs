using Braletor.Goujianwu.UI.Views;
using Braletor.Galrovio.UI.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace Braletor.Galrovio.UI.Views
{
    /// <summary>
    /// SelectFamilyTypeDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SelectFamilyTypeDialog
        : ModalWindow, IView
    {
        /// <summary>
        /// Created lazily by the ViewModel property and reused, so DataContext and every forwarding
        /// property share one instance.
        /// </summary>
        private SelectFamilyTypeViewModel _viewModel;

        internal SelectFamilyTypeDialog()
        {
            InitializeComponent();
            // The ViewModel getter creates the view model on this first access.
            DataContext = ViewModel;
            ConfirmCommand = new DelegateCommand(
                _ =>
                {
                    // Setting DialogResult closes the window and makes ShowDialog return that
                    // value. It throws InvalidOperationException when this window was not opened
                    // with ShowDialog, and control then falls through to the non-modal path.
                    if (ComponentDispatcher.IsThreadModal)
                    {
                        try
                        {
                            DialogResult = true;
                            return;
                        }
                        catch (InvalidOperationException)
                        {
                            // Another window is modal; this one was shown with Show.
                        }
                    }
                    // Only the non-modal path calls OnSelected; a modal caller reads
                    // SelectedFamilyType after ShowDialog returns, as App does.
                    OnSelected?.Invoke(SelectedFamilyType);
                    Close();
                },
                _ => true);
            CancelCommand = new DelegateCommand(
                _ =>
                {
                    if (ComponentDispatcher.IsThreadModal)
                    {
                        try
                        {
                            DialogResult = false;
                            return;
                        }
                        catch (InvalidOperationException)
                        {
                            // Another window is modal; this one was shown with Show.
                        }
                    }
                    // Non-modal cancel just closes, without calling OnSelected.
                    Close();
                });
        }

        public override ICommand CancelCommand { get; }

        public override ICommand ConfirmCommand { get; }

        /// <summary>
        /// Forwards to the view model, so the caller should set FamilyName before FamilyTypes for a
        /// blank single type to show the family name.
        /// </summary>
        public string FamilyName 
        { 
            get => ViewModel.FamilyName;
            set => ViewModel.FamilyName = value;
        }

        public string[] FamilyTypes
        {
            get => ViewModel.FamilyTypes;
            set => ViewModel.FamilyTypes = value;
        }

        public Action<string> OnSelected { get; set; }

        public string SelectedFamilyType
        {
            get => ViewModel.SelectedFamilyTypeName;
            set
            {
                // Skips the assignment when the value is unchanged, which avoids a redundant
                // change notification.
                if (ViewModel.SelectedFamilyTypeName == value)
                {
                    return;
                }
                ViewModel.SelectedFamilyTypeName = value;
            }
        }

        /// <summary>
        /// Passes this window as the view model's IView.
        /// </summary>
        private SelectFamilyTypeViewModel ViewModel => _viewModel ?? (_viewModel = new SelectFamilyTypeViewModel(this));

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Runs after base initialization so the view model's own initialization sees a fully
            // initialized window.
            ViewModel.OnInitialized();
        }
    }
}
