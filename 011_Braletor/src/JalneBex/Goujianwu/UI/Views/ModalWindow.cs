/*
 * A base window for modal dialogs: fixed size, no minimise or maximise button, a light background,
 * and Confirm and Cancel commands that end the dialog by setting DialogResult. Escape and Return
 * run those commands through whatever CancelCommand and ConfirmCommand a subclass exposes.
 */
namespace Braletor.JalneBex.Goujianwu.UI.Views
{
    using System.Windows;
    using Commands;
    using Interfaces;
    using System.Windows.Media;
    using System.Windows.Input;
    
    public class ModalWindow : BaseWindow
    {
        /// <summary>
        /// Set by any key press inside this window, so a key-up whose press happened before the
        /// window had focus is ignored.
        /// </summary>
        private bool _keyDownSeen;

        protected ModalWindow()
        {
            TitlebarHeight = 36;
            ResizeMode = ResizeMode.NoResize;
            Background = new SolidColorBrush(Color.FromRgb(246, 247, 250));

            ShowMinButton = false;
            ShowMaxRestoreButton = false;

            PreviewKeyDown += (sender, e) => _keyDownSeen = true;
            KeyUp += ModalWindow_KeyUp;

            // Setting DialogResult closes a window shown with ShowDialog.
            ConfirmCommand = new DelegateCommand(parameter => DialogResult = true);
            CancelCommand = new DelegateCommand(parameter => DialogResult = false);
        }

        /// <summary>
        /// Virtual, so a subclass can supply its own CanExecute rule, which the key handler then
        /// uses.
        /// </summary>
        public virtual ICommand CancelCommand { get; }

        public virtual ICommand ConfirmCommand {get;}

        /// <summary>
        /// Press escape to cancel or return to confirm the dialog
        /// </summary>
        private void ModalWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (!_keyDownSeen)
            {
                return;
            }
            if (e.Key == Key.Escape && CancelCommand.CanExecute(null))
            {
                CancelCommand.Execute(null);
            }
            if (e.Key == Key.Return && ConfirmCommand.CanExecute(null))
            {
                ConfirmCommand.Execute(null);
            }
        }
    }
}
