using System.Windows;
using System.Windows.Input;
using Braletor.Goujianwu.Tools.MVVM;

namespace Braletor.Goujianwu.UI.Views
{
    public class ModalWindow : BaseWindow
    {
        private bool _keyDownSeen;

        public ModalWindow()
        {
            this.TitlebarHeight = 32;
            this.ResizeMode = ResizeMode.NoResize;
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(246, 247, 250));
            this.ShowMinButton = false;
            this.ShowMaxRestoreButton = false;

            // Handling KeyUp rather than KeyDown means the dialog closes only after the key is
            // released, so the same keystroke cannot reach another window. A release counts only
            // after a key went down in this window, not the one that opened it.
            this.PreviewKeyDown += (sender, e) => this._keyDownSeen = true;
            this.KeyUp += this.ModalWindow_KeyUp;

            // Setting DialogResult closes a window opened with ShowDialog and returns true or
            // false to the caller.
            this.ConfirmCommand = new DelegateCommand(
                delegate(object parameter) { this.DialogResult = true; });
            this.CancelCommand = new DelegateCommand(
                delegate(object parameter) { this.DialogResult = false; });
        }

        public virtual ICommand CancelCommand { get; }

        public virtual ICommand ConfirmCommand { get; }

        private void ModalWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (!this._keyDownSeen)
            {
                return;
            }
            // Escape and Enter go through the commands' CanExecute, so a subclass overriding
            // either command can block closing.
            if (e.Key == Key.Escape && this.CancelCommand.CanExecute(null))
            {
                this.CancelCommand.Execute(null);
            }

            if (e.Key == Key.Enter && this.ConfirmCommand.CanExecute(null))
            {
                this.ConfirmCommand.Execute(null);
            }
        }
    }
}
