/*
 * Shows one cached notice with the outcome of a family downgrade, and the notice hides itself
 * after a delay. Display stores the success flag and the source and target names, and their
 * setters raise PropertyChanged for the XAML bindings. It then shows the window and arms
 * DisplayTimer to fire once after five seconds. The timer callback runs on a thread-pool thread,
 * so it stops the timer and passes Hide to the dispatcher service resolved from SimpleContainer.
 * GoToPrivateCloudCommand hides the window and asks the view service to navigate to the private
 * cloud path. Dispose stops the timer and releases it.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Tools.Interfaces;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.UI.Commands;
using Braletor.Goujianwu.UI.Extensions;
using Braletor.Goujianwu.UI.Annotations;

namespace Braletor.Goujianwu.UI.Views.Downgrade
{
    /// <summary> DowngradeNotifyFinishDialog.xaml 的交互逻辑。 </summary>
    public partial class DowngradeNotifyFinishDialog : Window, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Instance; it is filled on the first Get and reused after that.
        /// </summary>
        private static DowngradeNotifyFinishDialog _instance;

        /// <summary>
        /// Created lazily by DisplayTimer and shared by Display, the timer callback and Dispose.
        /// </summary>
        private Timer _displayTimer;

        private ICommand _goToPrivateCloudCommand;

        private bool _isDowngradeSuccessful;

        private string _sourceRfaName;

        private string _targetRfaName;

        private WindowInteropHelper _windowInteropHelper;

        /// <summary> 私有构造。 </summary>
        private DowngradeNotifyFinishDialog() { InitializeComponent(); }

        /// <summary>
        /// Because the constructor is private, this property, reached through Get, is the only way
        /// to obtain the window.
        /// </summary>
        private static DowngradeNotifyFinishDialog Instance => _instance ?? (_instance = new DowngradeNotifyFinishDialog());

        /// <summary>
        /// The timer is created disabled, with an infinite due time and period, and it only runs
        /// once Display calls Change on it.
        /// </summary>
        public Timer DisplayTimer => _displayTimer ??=
                                         new Timer(_ =>
                                         {
                                             // The timer is set back to disabled before hiding, so
                                             // it stays idle until the next Display arms it again.
                                             _displayTimer?.Change(Timeout.Infinite, Timeout.Infinite);
                                             try
                                             {
                                                 // Hide has to run on the window's UI thread, so it
                                                 // is sent through the dispatcher service; if
                                                 // resolving the service or hiding throws, the error
                                                 // is written to the console and otherwise ignored.
                                                 SimpleContainer.Container.GetService<IDispatcherService>()
                                                     .DispatcherInvoke(Hide);
                                             }
                                             catch (Exception e)
                                             {
                                                 Console.WriteLine(e);
                                             }
                                         }, null, Timeout.Infinite, Timeout.Infinite);

        /// <summary>
        /// The window is hidden before navigation; if the container or the view service is missing,
        /// the navigation steps do nothing, and any exception is written to the console.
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

        /// <summary> 降级是否成功。 </summary>
        public bool IsDowngradeSuccessful
        {
            get => _isDowngradeSuccessful;
            set
            {
                _isDowngradeSuccessful = value;
                OnPropertyChanged();
            }
        }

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
        public void Dispose()
        {
            // Disabling the timer before disposing it cancels any pending five-second tick; both
            // calls are skipped if DisplayTimer was never read.
            _displayTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            _displayTimer?.Dispose();
        }

        /// <inheritdoc/>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary> 获得单例对象。 </summary>
        /// <returns> <see cref="DowngradeNotifyFinishDialog"/>。 </returns>
        public static DowngradeNotifyFinishDialog Get() { return Instance; }

        /// <summary> 显示对话框。 </summary>
        /// <param name="result"> 降级成功。 </param>
        /// <param name="sourceName"> 源族名称。 </param>
        /// <param name="targetName"> 目标族名称。 </param>
        /// <param name="owner"> 隶属窗口的句柄。 </param>
        public void Display(bool result, string sourceName, string targetName, IntPtr? owner = null)
        {
            // With a handle, the native owner is set through the interop helper; without one, any
            // WPF Owner from an earlier display is cleared.
            if (owner is { } _owner)
                WindowInteropHelper.Owner = _owner;
            else
                Owner = null;
            // The result and names are set before the window is shown, so the bindings already
            // hold the new values when it appears.
            IsDowngradeSuccessful = result;
            SourceRfaName = sourceName;
            TargetRfaName = targetName;
            this.Display();
            // The timer fires once, due in five seconds with an infinite period; calling Display
            // again before it fires resets the countdown to five seconds.
            DisplayTimer?.Change(TimeSpan.FromSeconds(5), Timeout.InfiniteTimeSpan);
        }

        /// <summary> 触发属性更改通知。 </summary>
        /// <param name="propertyName"> 属性名称。 </param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling setter's name, such as IsDowngradeSuccessful;
            // the event fires on every assignment, even when the value is unchanged.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
