/*
 * Selects the category facade passed as the command parameter; the command is always executable.
 */
using System;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Facades;

namespace Braletor.Goujianwu.UI.Commands
{
    internal class CategorySelectCommand : ICommand
    {
        #region Methods

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // IsSelected is only set when it is still false, and any other parameter type is
            // ignored.
            if (parameter is CategoryFacade categoryFacade && !categoryFacade.IsSelected)
                categoryFacade.IsSelected = true;
        }

        #endregion

        #region Events

        public event EventHandler CanExecuteChanged;

        #endregion
    }
}
