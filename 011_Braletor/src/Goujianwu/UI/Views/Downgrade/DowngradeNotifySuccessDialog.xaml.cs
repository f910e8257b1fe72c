/*
 * Shows one cached dialog that reports a successful family downgrade; its message says the result
 * was saved to 我的云盘 under the target name. Get returns the instance, which is created lazily.
 * Display sets the native owner, stores both names, builds SuccessText from them and shows the
 * window. Each of these setters raises PropertyChanged for the XAML bindings. ConfirmCommand only
 * hides the window, while GoToPrivateCloudCommand hides it and then navigates through the view
 * service to the private cloud path.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Annotations;
using Braletor.Goujianwu.VisualLib.Icons;

namespace Braletor.Goujianwu.UI.Views.Downgrade
{
    /// <summary> DowngradeNotifySuccessDialog.xaml 的交互逻辑。 </summary>
    public partial class DowngradeNotifySuccessDialog : BaseWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Instance; it is filled on the first Get and reused after that.
        /// </summary>
        private static DowngradeNotifySuccessDialog _instance;

        private ICommand _confirmCommand;
        private ICommand _goToPrivateCloudCommand;

        private string _sourceRfaName;
        private string _successText;
        private string _targetRfaName;

        private WindowInteropHelper _windowInteropHelper;

        /// <summary> 私有构造。 </summary>
        private DowngradeNotifySuccessDialog()
        {
            Icon = GjwIcons.GJ.AsImageSource();
            InitializeComponent();
        }

        /// <summary>
        /// Because the constructor is private, Get is the only way to reach this lazily created,
        /// shared window.
        /// </summary>
        private static DowngradeNotifySuccessDialog Instance => _instance ?? (_instance = new DowngradeNotifySuccessDialog());

        /// <summary>
        /// Hiding instead of closing keeps the cached window reusable, because a WPF window that
        /// has been closed cannot be shown again.
        /// </summary>
        public ICommand ConfirmCommand => _confirmCommand ??
                                          (_confirmCommand =
                                              new DelegateCommand(parameter => Hide()));

        /// <summary>
        /// Hides first and then navigates; if the container or the view service is missing, the
        /// navigation calls do nothing, and any exception is written to the console.
        /// </summary>
        public ICommand GoToPrivateCloudCommand => _goToPrivateCloudCommand ??
                                                   (_goToPrivateCloudCommand =
                                                       new DelegateCommand(parameter =>
                                                       {
                                                           try
                                                           {
                                                               Hide();
                                                               var viewService = SimpleContainer.Container?.GetService<IViewService>();
                                                               // The private cloud path is shown first, and then
                                                               // the private view is asked to refresh.
                                                               viewService?.ShowPath("/private/cloud");
                                                               viewService?.RefreshPrivateView();
                                                           }
                                                           catch (Exception e)
                                                           {
                                                               Console.WriteLine(e);
                                                           }
                                                       }));

        /// <summary> 源族名称。 </summary>
        public string SourceRfaName
        {
            get => _sourceRfaName;
            set
            {
                _sourceRfaName = value;
                OnPropertyChanged();
            }
        }

        /// <summary> 降级成功提示。 </summary>
        public string SuccessText
        {
            get => _successText;
            set
            {
                _successText = value;
                OnPropertyChanged();
            }
        }

        /// <summary> 目标族名称。 </summary>
        public string TargetRfaName
        {
            get => _targetRfaName;
            set
            {
                _targetRfaName = value;
                OnPropertyChanged();
            }
        }

        /// <summary> 窗口交互助手。 </summary>
        private WindowInteropHelper WindowInteropHelper => _windowInteropHelper ??
                                                           (_windowInteropHelper = new WindowInteropHelper(this));

        /// <inheritdoc/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary> 获得单例对象。 </summary>
        /// <returns> <see cref="DowngradeNotifySuccessDialog"/>。 </returns>
        public static DowngradeNotifySuccessDialog Get() { return Instance; }

        /// <summary> 显示对话框。 </summary>
        /// <param name="sourceName"> 源族名称。 </param>
        /// <param name="targetName"> 目标族名称。 </param>
        /// <param name="owner"> 隶属窗口的句柄。 </param>
        public void Display(string sourceName, string targetName, IntPtr? owner = null)
        {
            // With a handle, the native owner is set through the interop helper; without one, any
            // WPF Owner from an earlier display is cleared.
            if (owner is { } _owner)
                WindowInteropHelper.Owner = _owner;
            else
                Owner = null;
            SourceRfaName = sourceName;
            TargetRfaName = targetName;
            // Both names go into the message; for example, sourceName "A" and targetName "B" give
            // “A”降级成功，已为您保存至“我的云盘”中，名称为“B”。
            SuccessText = $"“{sourceName}”降级成功，已为您保存至“我的云盘”中，名称为“{targetName}”。";
            this.Display();
        }

        /// <summary> 触发属性更改通知。 </summary>
        /// <param name="propertyName"> 属性名称。 </param>
        [NotifyPropertyChangedInvocatorAttribute]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling setter's name, such as SuccessText; the event
            // fires on every assignment, even when the value is unchanged.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
