/*
 * Two abstract ICommand bases, one that hands a typed result to a callback and one that does not.
 * Execute raises BeforeExecute, calls the subclass's DoExecute and then raises AfterExecute. The
 * subclass decides when to call OnResultGenerated or OnExecuted, and only those calls reach the
 * callback. CanExecute defers to an optional predicate and returns true when none is set.
 */
using System;
using System.Windows.Input;

using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.UI.Interfaces;

namespace Braletor.JalneBex.Goujianwu.UI.Commands
{
    public abstract class CallbackCommand<TResult> : LogObject, ICommand, IRaiseCanExecuteChanged
    {
        /// <summary>
        /// Supplies a predicate that accepts every parameter, so CanExecute returns true for
        /// everything unless a subclass overrides it.
        /// </summary>
        protected CallbackCommand(Action<TResult> callback) : this(callback, parameter => true)
        {
        }

        protected CallbackCommand(Action<TResult> callback, Func<object, bool> canExecute)
        {
            Callback = callback;
            CanExecuteDelegate = canExecute;
        }

        private Action<TResult> Callback { get; }

        private Func<object, bool> CanExecuteDelegate { get; }

        public void Execute(object parameter)
        {
            // If DoExecute throws, AfterExecute is not raised, so handlers paired with
            // BeforeExecute cannot count on a matching AfterExecute.
            BeforeExecute?.Invoke(this, EventArgs.Empty);
            DoExecute(parameter);
            AfterExecute?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void DoExecute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return CanExecuteDelegate?.Invoke(parameter) ?? true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Nothing raises CanExecuteChanged automatically, so owners call this when the predicate's
        /// answer may have changed, and bound controls then query CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A null callback is allowed, and then this call does nothing.
        /// </summary>
        protected void OnResultGenerated(TResult result)
        {
            Callback?.Invoke(result);
        }

        public event EventHandler BeforeExecute;
        public event EventHandler AfterExecute;
    }

    public abstract class CallbackCommand : LogObject, ICommand, IRaiseCanExecuteChanged
    {
        /// <summary>
        /// Leaves CanExecuteDelegate null, which CanExecute treats as true.
        /// </summary>
        protected CallbackCommand(Action callback)
        {
            Callback = callback;
        }

        protected CallbackCommand(Action callback, Func<object, bool> canExecute)
        {
            Callback = callback;
            CanExecuteDelegate = canExecute;
        }

        private Action Callback { get; }

        private Func<object, bool> CanExecuteDelegate { get; }

        public void Execute(object parameter)
        {
            BeforeExecute?.Invoke(this, EventArgs.Empty);
            DoExecute(parameter);
            AfterExecute?.Invoke(this, EventArgs.Empty);
        }

        protected abstract void DoExecute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return CanExecuteDelegate?.Invoke(parameter) ?? true;
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void OnExecuted()
        {
            Callback?.Invoke();
        }

        public event EventHandler BeforeExecute;
        public event EventHandler AfterExecute;
    }
}
