/*
 * Wraps a MenuItem model for data binding. Text and icons pass straight through from the model.
 * The facade's own command raises BeforeExecuting first and then forwards to the model's command.
 * Submenus are wrapped into child facades on first read.
 */
using System;
using System.Collections.Generic;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Entities;
using Braletor.Goujianwu.UI.Models;
using Braletor.Goujianwu.UI;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Interfaces;
using Braletor.Goujianwu.UI.Services;
using System.Linq;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.UI.Facades
{
    public class MenuItemFacade : ObservableObject, IFacade<MenuItem>
    {
        private List<MenuItemFacade> _subMenu;
        public MenuItemFacade(MenuItem item)
        {
            Model = item;
            // When the model has no command, the item still counts as executable, and running it
            // only raises BeforeExecuting.
            Command = new DelegateCommand(parameter =>
            {
                RaiseBeforeExecuting();
                if (Model.Command != null)
                    Model.Command.Execute(parameter);
            }, parameter => Model.Command != null ? Model.Command.CanExecute(parameter) : true);
        }

        public event EventHandler BeforeExecuting;
        private void RaiseBeforeExecuting()
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot be invoked as null.
            var handler = BeforeExecuting;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// 创建一个命令在之前指向选中mode的命令
        /// </summary>
        public ICommand Command { get; private set; }
        public System.Windows.Media.ImageSource IconActive { get { return Model.IconActive; } }
        public System.Windows.Media.ImageSource IconDisabled { get { return Model.IconDisabled; } }
        public System.Windows.Media.ImageSource IconNormal { get { return Model.IconNormal; } }
        public List<MenuItemFacade> SubMenu
        {
            // Built on first access and then reused, so later changes to Model.SubMenu are not
            // reflected. Each child facade has its own BeforeExecuting event.
            get { return (_subMenu ?? (_subMenu = Model.SubMenu.Select(m => new MenuItemFacade(m)).ToList())); }
        }
        public string Text { get { return Model.Text; } }
        public MenuItem Model { get; private set; }
    }
}
