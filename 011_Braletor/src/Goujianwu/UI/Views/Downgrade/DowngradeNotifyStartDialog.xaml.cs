/*
 * A notice window kept as a single instance that is created on first use. Callers fetch it with
 * Get and show it with Display, which can attach it to a native owner window by handle. Both
 * buttons hide the window instead of closing it, so the same instance can be shown again. The
 * second button then asks the view service to open the private cloud path.
 */
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.VisualLib.Icons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Braletor.Goujianwu.UI.Views.Downgrade
{
    /// <summary>
    /// 新版导航视图-降级提醒窗口
    /// </summary>
    public partial class DowngradeNotifyStartDialog : BaseWindow
    {
        /// <summary>
        /// Instance creates this on first access and never replaces it, so every Get returns the
        /// same window.
        /// </summary>
        private static DowngradeNotifyStartDialog _instance;

        private ICommand _confirmCommand;
        private ICommand _goToPrivateCloudCommand;
        private WindowInteropHelper _windowInteropHelper;

        private DowngradeNotifyStartDialog()
        {
            Icon = GjwIcons.GJ.AsImageSource(96, 96);
            InitializeComponent();
        }

        /// <summary>
        /// 获取窗口实例
        /// </summary>
        private static DowngradeNotifyStartDialog Instance { get => _instance ?? (_instance = new DowngradeNotifyStartDialog()); }

        /// <summary>
        /// 获取绑定窗口实例
        /// </summary>
        /// <returns></returns>
        public static DowngradeNotifyStartDialog Get() => Instance;

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <param name="owner"></param>
        public void Display(IntPtr? owner = default)
        {
            // A native handle can only be attached through the interop helper; without one, the
            // WPF Owner is cleared so the window stands alone.
            if (owner.HasValue)
                WindowInteropHelper.Owner = owner.Value;
            else
                Owner = null;

            WindowExtensions.Display(this);
        }

        /// <summary>
        /// "确定"按钮命令
        /// </summary>
        public ICommand ConfirmCommand => _confirmCommand ?? (_confirmCommand = new DelegateCommand(parameter =>
        {
            Hide();
        }));

        /// <summary>
        /// "为您开通更多服务"按钮命令
        /// </summary>
        public ICommand GoToPrivateCloudCommand => _goToPrivateCloudCommand ?? (_goToPrivateCloudCommand = new DelegateCommand(parameter =>
        {
            Hide();

            // Hiding first removes the dialog before navigation starts; if the container or the
            // view service is missing, the null checks skip navigation.
            SimpleContainer.Container?.GetService<IViewService>()?.ShowPath("/private/cloud", null);
        }));

        /// <summary>
        /// 获得当前<see cref="DowngradeNotifyStartDialog"/>的<see cref="WindowInteropHelper"/>
        /// </summary>
        private WindowInteropHelper WindowInteropHelper { get => _windowInteropHelper ?? (_windowInteropHelper = new WindowInteropHelper(this)); }
    }
}
