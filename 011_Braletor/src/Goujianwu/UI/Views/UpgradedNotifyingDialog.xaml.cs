/*
 * Shows one shared notice that the application was upgraded to a given version. Display stores the
 * version in a bindable property and then shows the window. Confirming hides the window and shuts
 * the whole application down with exit code 0.
 */
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.VisualLib.Icons;
using System.Windows;
using System.Windows.Input;


namespace Braletor.Goujianwu.UI.Views
{
    public partial class UpgradedNotifyingDialog : ModalWindow
    {
        public string UpgradedVersion
        {
            get { return (string)GetValue(UpgradedVersionProperty); }
            set { SetValue(UpgradedVersionProperty, value); }
        }

        public static readonly DependencyProperty UpgradedVersionProperty =
            DependencyProperty.Register("UpgradedVersion", typeof(string), typeof(UpgradedNotifyingDialog), new PropertyMetadata(null));

        /// <summary>
        /// The constructor is private and this static field is the only instance, so every call to
        /// Get returns the same window.
        /// </summary>
        private static readonly UpgradedNotifyingDialog Instance = new UpgradedNotifyingDialog();
        
        private UpgradedNotifyingDialog()
        {
            this.Icon = GjwIcons.GJ.AsImageSource(96, 96);
            InitializeComponent();
        }

        private ICommand _confirmCommand;
        public override ICommand ConfirmCommand
        {
            get
            {
                return _confirmCommand ?? (_confirmCommand = new DelegateCommand(parameter =>
                {
                    this.Hide();
                    Application.Current.Shutdown(0);
                }));
            }
        }

        public static UpgradedNotifyingDialog Get()
        {
            return Instance;
        }

        public void Display(string upgradedVersion)
        {
            // The version is set before Show so that bindings show it as soon as the window
            // appears; calling Display while the window is open just updates the version.
            this.UpgradedVersion = upgradedVersion;
            this.Show();
        }
    }
}
