/*
 * Builds one shared modal window when the class is first used and hands it out through Get, so
 * callers reuse it instead of constructing new windows.
 */
using Braletor.Goujianwu.UI.Interfaces;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace Braletor.Goujianwu.UI.Views
{
    public partial class HotFunctionsView : ModalWindow, IView
    {
        #region 构造和析构函数

        public HotFunctionsView()
        {
            this.Icon = null;
            InitializeComponent();
        }

        #endregion

        #region 公共方法

        public static HotFunctionsView Get()
        {
            return Instance;
        }

        #endregion

        #region 成员变量

        /// <summary>
        /// WPF windows belong to their creating thread, so this runs on whichever thread first
        /// touches the class.
        /// </summary>
        private static readonly HotFunctionsView Instance = new HotFunctionsView();

        #endregion
    }
}
