using System;
using System.Windows.Input;

namespace Braletor.Goujianwu.UI.Entities
{
    /// <summary>
    /// The command an operation runs, with the context (the list or view) it was offered in. It runs as the
    /// command it wraps.
    /// </summary>
    public class CommandEntity : ICommand
    {
        public CommandEntity(ICommand command)
        {
            Command = command;
        }

        public ICommand Command { get; }

        public object Context { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { if (Command != null) Command.CanExecuteChanged += value; }
            remove { if (Command != null) Command.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter) => Command?.CanExecute(parameter) ?? false;

        public void Execute(object parameter) => Command?.Execute(parameter);
    }
}
