/*
 * Base for a local content module, with a name, title and type fixed at construction and an
 * activation flag that notifies on change. Depth is assigned by a parent collection when the
 * module is added to it.
 */
using Braletor.Goujianwu.UI.Entities;
using System;
using System.Windows.Media;
using Braletor.Goujianwu.UI.Interfaces;

namespace Braletor.Goujianwu.UI.ViewModels.Local
{
    public class LocalContentBaseModuleViewModel : BaseViewModel
    {
        bool _isActivated;

        protected LocalContentBaseModuleViewModel(string name, string title, LocalContentModuleType type)
        {
            Name = name;
            Title = title;
            Type = type;
        }

        /// <summary>
        /// 名字和图标等其他内容模块的属性分开
        /// </summary>
        public IUIState<ImageSource> Icons { get; protected set; }

        /// <summary>
        /// 子导航模块的深度
        /// </summary>
        public int Depth { get; internal set; }

        public virtual bool IsActivated
        {
            get { return _isActivated; }
            set
            {
                // An equal value returns without raising PropertyChanged, so repeated sets don't
                // disturb bound views.
                if (_isActivated == value)
                    return;

                _isActivated = value;
                OnPropertyChanged(nameof(IsActivated));
            }
        }

        /// <summary>
        /// Overrides the base Name with a get-only value fixed by the constructor.
        /// </summary>
        public override string Name { get; }
        public string Title { get;  }
        public LocalContentModuleType Type { get;  }
    }

}
