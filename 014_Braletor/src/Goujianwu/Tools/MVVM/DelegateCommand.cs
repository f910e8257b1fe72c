using System;
using System.Windows.Input;

namespace Braletor.Goujianwu.Tools.MVVM
{
    /// <summary>
    /// Command built from delegates. Without a can-execute delegate it can always execute; its
    /// state is re-queried only when RaiseCanExecuteChanged is called.
    /// </summary>
    public class DelegateCommand : ICommand, IRaiseCanExecuteChanged
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute?.Invoke(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
