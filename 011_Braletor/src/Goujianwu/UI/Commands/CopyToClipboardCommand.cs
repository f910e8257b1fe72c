using System;
using System.Windows;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Commands
{
    /// <summary>
    /// Copies its parameter, as text, to the clipboard; a null parameter copies nothing.
    /// </summary>
    public class CopyToClipboardCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            if (parameter != null)
            {
                Clipboard.SetText(parameter.ToString());
            }
        }
    }
}
