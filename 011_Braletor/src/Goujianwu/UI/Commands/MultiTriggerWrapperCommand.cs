/*
 * Wraps a shared command so several UI triggers can invoke it, each wrapper holding its own
 * Trigger value. Execute copies that Trigger onto the inner command and then delegates to it.
 * CanExecute is forwarded, and CanExecuteChanged is re-raised with the wrapper as sender.
 */
using System;
using System.Windows.Input;
using Braletor.Goujianwu.Services.Entities.Request;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    public class MultiTriggerWrapperCommand<T> : ICommand, IMultiTrigger where T : class, ICommand, IMultiTrigger
    {
        private T InnerCommand { get; }

        public MultiTriggerWrapperCommand(T command, Trigger trigger)
        {
            InnerCommand = command;
            Trigger = trigger;

            InnerCommand.CanExecuteChanged += (o, e) => { CanExecuteChanged?.Invoke(this, EventArgs.Empty); };
        }

        public void Execute(object parameter)
        {
            // Set before delegating, because otherwise the inner command would run with whatever
            // Trigger the last wrapper left on it.
            InnerCommand.Trigger = Trigger;
            InnerCommand.Execute(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return InnerCommand.CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;
        public Trigger? Trigger { get; set; }
    }
}
