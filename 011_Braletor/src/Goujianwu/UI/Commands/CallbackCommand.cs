/*
 * Two abstract command bases that wrap a subclass's DoExecute between BeforeExecute and
 * AfterExecute events. Results go back through a callback passed to the constructor. The generic
 * form passes a TResult via OnResultGenerated, and the plain form signals via OnExecuted;
 * subclasses decide when, or whether, to call these. CanExecute defers to an optional predicate.
 */
using System;
using System.Windows.Input;
using Braletor.Goujianwu.Core;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.Commands
{
    public abstract class CallbackCommand<TResult> : RuntimeObject, ICommand, IRaiseCanExecuteChanged
    {
        #region Properties

        private Action<TResult> Callback { get; }

        private Func<object, bool> CanExecuteDelegate { get; }

        #endregion

        #region Methods

        /// <summary>
        /// The single-argument constructor installs a predicate that accepts every parameter.
        /// </summary>
        protected CallbackCommand(Action<TResult> callback) : this(callback, parameter => true)
        {
        }

        protected CallbackCommand(Action<TResult> callback, Func<object, bool> canExecute)
        {
            Callback         = callback;
            CanExecuteDelegate = canExecute;
        }

        public virtual bool CanExecute(object parameter)
        {
            // A null predicate counts as executable.
            return CanExecuteDelegate?.Invoke(parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            // AfterExecute fires once DoExecute returns, which can come before the callback if the
            // subclass delivers its result later. An exception from DoExecute skips AfterExecute.
            BeforeExecute?.Invoke(this, EventArgs.Empty);
            DoExecute(parameter);
            AfterExecute?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler AfterExecute;

        public event EventHandler BeforeExecute;

        protected abstract void DoExecute(object parameter);

        /// <summary>
        /// Forwards a result to the callback; with a null callback the result is dropped.
        /// </summary>
        protected void OnResultGenerated(TResult result)
        {
            Callback?.Invoke(result);
        }

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion
    }

    public abstract class CallbackCommand : RuntimeObject, ICommand, IRaiseCanExecuteChanged
    {
        #region Properties

        private Action Callback { get; }

        private Func<object, bool> CanExecuteDelegate { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Unlike the generic form, this constructor leaves the predicate null, and CanExecute
        /// treats that as true.
        /// </summary>
        protected CallbackCommand(Action callback)
        {
            Callback = callback;
        }

        protected CallbackCommand(Action callback, Func<object, bool> canExecute)
        {
            Callback           = callback;
            CanExecuteDelegate = canExecute;
        }

        public virtual bool CanExecute(object parameter)
        {
            return CanExecuteDelegate?.Invoke(parameter) ?? true;
        }

        public void Execute(object parameter)
        {
            BeforeExecute?.Invoke(this, EventArgs.Empty);
            DoExecute(parameter);
            AfterExecute?.Invoke(this, EventArgs.Empty);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler AfterExecute;

        public event EventHandler BeforeExecute;

        protected abstract void DoExecute(object parameter);

        /// <summary>
        /// Subclasses call this to signal completion; the callback never runs unless they do.
        /// </summary>
        protected void OnExecuted()
        {
            Callback?.Invoke();
        }

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion
    }
}
