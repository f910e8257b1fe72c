/*
 * Command that marks the CategoryTreeFacade passed as its parameter as selected and can always
 * execute.
 */
using System;
using System.Windows.Input;

using Braletor.JalneBex.Goujianwu.UI.Facades;

namespace Braletor.JalneBex.Goujianwu.UI.Commands
{
    internal class CategorySelectCommand : ICommand
    {
        public void Execute(object parameter)
        {
            var item = parameter as CategoryTreeFacade;
            // A null or non-facade parameter is ignored, and an item that is already selected is
            // not assigned again.
            if (item != null && !item.IsSelected)
            {
                item.IsSelected = true;
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
        public event EventHandler CanExecuteChanged;
    }
}
