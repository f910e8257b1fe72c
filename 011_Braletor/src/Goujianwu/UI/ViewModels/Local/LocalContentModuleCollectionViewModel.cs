/*
 * A module that holds child modules and activates them as a group. Activating it activates the
 * first child when none is active, and deactivating it deactivates every child.
 * SwitchModuleCommand shows a path for a direct child by name. Otherwise it hands the name to the
 * first child collection that holds it, which repeats the same search one level down. AddModule
 * sets each child's Depth one below this collection's.
 */
using Braletor.Goujianwu.Core.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Braletor.Goujianwu.UI.Commands;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public class LocalContentModuleCollectionViewModel : LocalContentBaseModuleViewModel
    {
        IViewService _viewService;

        internal LocalContentModuleCollectionViewModel(string name, string title, LocalContentModuleType type)
            : base(name, title, type)
        {
            Modules = new ObservableCollection<LocalContentBaseModuleViewModel>();
            // The second lambda lets the command run only for string parameters.
            this.SwitchModuleCommand = new DelegateCommand(parameter =>
            {
                var moduleName = parameter as string;
                if (moduleName != null)
                {
                    // This match ignores case, while HasModule, used for the descent, compares
                    // with ==, so a nested name is found only in its exact case.
                    var localContentModule = Modules.FirstOrDefault(m => string.Equals(moduleName, m.Name, StringComparison.InvariantCultureIgnoreCase));
                    if (localContentModule != null)
                    {
                        // For example, collection "project" with child "abc" shows
                        // "/local/project/abc".
                        ViewService.ShowPath(string.Format("/local/{0}/{1}", this.Name, localContentModule.Name));
                    }
                    else
                    {
                        //否则往下递归
                        var right = Modules.Where(m => m is LocalContentModuleCollectionViewModel)
                                     .Cast<LocalContentModuleCollectionViewModel>()
                                     .FirstOrDefault(m => m.HasModule(moduleName));

                        // If no child collection holds the name, the command does nothing.
                        right?.SwitchModuleCommand.Execute(moduleName);
                    }
                }
            }, parameter => parameter is string);
        }

        public bool HasItems
        {
            get
            {
                return Modules.Any(); 
            }
        }

        /// <summary>
        ///  有子导航的单个导航项 可以重载该属性实现多item排斥的子导航页面
        /// </summary>
        public override bool IsActivated
        {
            get
            {
                return base.IsActivated;
            }

            set
            {
                // The base is set first, so this module's own notification fires before its
                // children change.
                base.IsActivated = value;

                if (value)
                {
                    //如果有子导航项， 则激活一个子导航项
                    if ( !Modules.Any(m => m.IsActivated) )
                    {
                        var firstModule = Modules.FirstOrDefault();
                        if (firstModule != null)
                        {
                            firstModule.IsActivated = true;
                        }
                    }
                }
                else
                {
                    // 禁用所有的子导航项
                    Modules.ToList().ForEach(module => { module.IsActivated = false; });
                }
            }
        }


        public ObservableCollection<LocalContentBaseModuleViewModel> Modules { get;  }
        public ICommand SwitchModuleCommand { get; }

        IViewService ViewService
        {
            get
            {
                return _viewService ?? (_viewService = Container.GetService<IViewService>());
            }
        }

        public void AddModule(LocalContentBaseModuleViewModel module)
        {
            Modules.Add(module);

            // 子模块的深度 +1
            module.Depth = this.Depth + 1;
        }

        public void Clear()
        {
            Modules.Clear();
        }

        /// <summary>
        /// 查找是否有该模块
        /// </summary>
        /// <param name="moduleName"></param>
        /// <returns></returns>
        public bool HasModule(string moduleName)
        {
            // Only direct children are searched.
            return Modules.Any(module => module.Name == moduleName);
        }

        public void RemoveModule(LocalContentBaseModuleViewModel module)
        {
            Modules.Remove(module);
        }
    }

}
