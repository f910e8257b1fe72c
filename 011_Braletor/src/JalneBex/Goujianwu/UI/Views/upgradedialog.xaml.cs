/*
 * A modal upgrade dialog that forwards its UpgradeManager dependency property to the view model.
 * It swaps the inherited cancel command for one that only allows closing when no upgrade is
 * offered or the running upgrade has finished.
 */
namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    using System.Windows;
    using System.Windows.Input;
    using Commands;
    using Dependency;
    using Interfaces;
    using Mixins;
    using Services.Interfaces;

    public partial class UpgradeDialog : ModalWindow, IView
    {
        /// <summary>
        /// On each change the new value is passed via MvvmDeconstruct to the view model, which
        /// receives it as its "UpgradeManager" property through SetProperty.
        /// </summary>
        private static readonly DependencyProperty UpgradeManagerProperty
            = DependencyProperty.Register("UpgradeManager", typeof(IGoujianwuUpgrade), typeof(UpgradeDialog), new PropertyMetadata(default(IGoujianwuUpgrade), (o, e) => o.MvvmDeconstruct(null, viewModel => viewModel.SetProperty("UpgradeManager", e.NewValue))));

        internal UpgradeDialog()
        {
            InitializeComponent();

            // Reads as !HasUpgrade || (IsUpgrading && HasUpgradeFinished), so an upgrade that is
            // available but not started, or still running, cannot be cancelled. The members are
            // resolved on the DataContext at run time.
            CancelCommand
                = new DelegateCommand(parameter => DialogResult = false, parameter => !((dynamic)DataContext).HasUpgrade || ((dynamic)DataContext).IsUpgrading && ((dynamic)DataContext).HasUpgradeFinished);
        }

        public IGoujianwuUpgrade UpgradeManager
        {
            private get { return (IGoujianwuUpgrade)GetValue(UpgradeManagerProperty); }
            set { SetValue(UpgradeManagerProperty, value); }
        }

        /// <summary>
        /// Hides the base command's value: the Escape handler reads this virtual property, so it
        /// uses the rule set in the constructor.
        /// </summary>
        public override ICommand CancelCommand { get; }
    }
}
